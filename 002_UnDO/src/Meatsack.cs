using System;
using UnityEngine;

/// <summary>
/// A human that rises as the player's zombie. From its death until it rises, its BaseCharacter is
/// in PlayerManager.Meatsacks. When the corpse decays a zombie is raised in its place from the
/// ragdoll's pose, handed to the player, and reported through ZombifyHappened. A disabled Meatsack
/// does not rise, and RagdollControl then turns the body into flesh.
/// </summary>
[RequireComponent(typeof(BaseCharacter))]
public class Meatsack : MonoBehaviour
{
    /// <summary>
    /// The zombie to raise. Without one, the player manager's zombiePrefab is used.
    /// </summary>
    public GameObject zombiePrefab;

    public event Action<CombatAgent> ZombifyHappened;

    private BaseCharacter mCharacter;
    private PL.Prolog mLogger;

    void Awake()
    {
        mLogger = PL.Prolog.AttachLogger(gameObject);
        mCharacter = GetComponent<BaseCharacter>();

        // Hooked in Awake so that a kill from another Start still finds the handlers.
        mCharacter.DeathEvent += OnDeath;
        mCharacter.DecayEvent += OnDecay;
    }

    void OnDestroy()
    {
        // A corpse removed without rising must not keep counting as a pending zombie.
        if (PlayerManager.Instance != null)
        {
            PlayerManager.Instance.Meatsacks.Remove(mCharacter);
        }
    }

    /// <summary>
    /// The body stays a corpse: it leaves the Meatsacks list, and its decay raises nothing.
    /// </summary>
    public void CancelResurrection()
    {
        mLogger.Debug("Meatsack: resurrection cancelled");
        enabled = false;
        PlayerManager.Instance.Meatsacks.Remove(mCharacter);
    }

    private void OnDeath(BaseCharacter character, UnDO.WeaponHit killingBlow)
    {
        if (!enabled)
        {
            return;
        }

        // Added before BaseCharacter.Kill checks the unit cap, so this corpse counts in it.
        if (!PlayerManager.Instance.Meatsacks.Contains(mCharacter))
        {
            PlayerManager.Instance.Meatsacks.Add(mCharacter);
        }
    }

    private void OnDecay(BaseCharacter character)
    {
        if (!enabled)
        {
            return;
        }

        Resurrect();
    }

    private void Resurrect()
    {
        PlayerManager playerManager = PlayerManager.Instance;
        playerManager.Meatsacks.Remove(mCharacter);

        // Rises once only.
        enabled = false;

        GameObject prefab = zombiePrefab != null ? zombiePrefab : playerManager.zombiePrefab;

        // The poses are local to the body's own root, so the zombie is placed on that root. The
        // blend then starts exactly from the lying body, and the root is still on the navmesh.
        // Without a ragdoll on the ground the zombie just plays its spawn.
        Pose[] poses = new Pose[0];
        Transform hips = null;
        RagdollControl ragdollControl = GetComponent<RagdollControl>();
        if (ragdollControl != null && ragdollControl.RagdollIsEnabled)
        {
            poses = ragdollControl.GetRagdollPoses();
            hips = ragdollControl.Hips;
        }

        GameObject zombieObj = Instantiate(prefab, transform.position, transform.rotation) as GameObject;
        // The zombie prefab must carry a CombatAgent.
        CombatAgent zombie = zombieObj.GetComponent<CombatAgent>();

        mLogger.Debug("Meatsack: " + name + " rises as " + zombieObj.name);
        zombie.DoResurrection(poses, hips);
        playerManager.AddControlledZombie(zombieObj.GetComponent<BaseCharacter>());

        if (ZombifyHappened != null)
        {
            ZombifyHappened(zombie);
        }
    }
}
