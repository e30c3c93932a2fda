using UnityEngine;

using System.Collections.Generic;

using UnDO;

/// <summary>
/// The PlayerManager of the RTS missions. It keeps the zombies the player controls and the flesh
/// supply, reports both through the PlayerManager events, and spawns the RTS camera rig as the
/// player object.
/// </summary>
public class RtsPlayerManager : PlayerManager
{
    // The camera rig: RtsPCInput and RtsPCCamera, with a Camera tagged MainCamera below it.
    public GameObject rtsPlayerPrefab;
    // The rig used on iPhone: RtsTouchControls, with its Camera on a child named "CameraPlayer".
    public GameObject rtsTouchPlayerPrefab;

    public int maxFlesh = 1000;

    // HUD pieces that the cheats and the pause key reach through the player manager.
    public GameObject placeUnitMenu;
    public PauseMenu pauseMenu;

    private int mFlesh;

    private List<BaseCharacter> mControlledZombies = new List<BaseCharacter>();

    // The game object of each controlled zombie, kept so that a unit destroyed without dying can
    // still be reported when it is removed.
    private Dictionary<BaseCharacter, GameObject> mControlledObjects = new Dictionary<BaseCharacter, GameObject>();

    protected override void OnPlayerManagerAwake()
    {
        instance = this;
    }

    /// <summary>
    /// The base removes the scene's camera and records the score; then the rig is created at pos
    /// and the mission's music is started.
    /// </summary>
    public override void SpawnPlayer(long entityId, Vector3 pos, Vector3 rotation, string name, int score)
    {
        base.SpawnPlayer(entityId, pos, rotation, name, score);

        GameObject prefab = rtsPlayerPrefab;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            prefab = rtsTouchPlayerPrefab;
        }

        playerObj = Instantiate(prefab, pos, Quaternion.Euler(rotation)) as GameObject;
        mLogger.Debug("SpawnPlayer: RTS player spawned.  entityId[" + entityId + "]  playerObj[" + playerObj.name + "]");

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.OnSpawnPlayer();
        }
        else
        {
            mLogger.Warn("SpawnPlayer: no SoundManager, the mission's music will not start");
        }
    }

    /// <summary>
    /// The live list: it changes as zombies are added and removed.
    /// </summary>
    public List<BaseCharacter> GetControlledZombies()
    {
        return mControlledZombies;
    }

    public bool IsControlledZombie(GameObject obj)
    {
        foreach (BaseCharacter unit in mControlledZombies)
        {
            if (unit != null && unit.gameObject == obj)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A unit that is already controlled is not added twice, so UnitAdded fires once per unit.
    /// </summary>
    public override void AddControlledZombie(BaseCharacter agent)
    {
        // RegisterSpawnedCharacter passes null for an object without a BaseCharacter.
        if (agent == null)
        {
            mLogger.Warn("AddControlledZombie: no BaseCharacter to add");
            return;
        }

        if (mControlledObjects.ContainsKey(agent))
        {
            mLogger.Debug("AddControlledZombie: " + agent.name + " is already controlled");
            return;
        }

        mControlledZombies.Add(agent);
        mControlledObjects.Add(agent, agent.gameObject);

        mLogger.Debug("AddControlledZombie: " + agent.name + ", now " + mControlledZombies.Count);
        FireUnitAddedEvent(agent.gameObject);
    }

    /// <summary>
    /// A destroyed unit is still removed and reported, with the game object it had. Units that are
    /// not controlled are ignored.
    /// </summary>
    public override void RemoveControlledZombie(BaseCharacter agent)
    {
        if (ReferenceEquals(agent, null) || !mControlledObjects.ContainsKey(agent))
        {
            return;
        }

        GameObject unitObj = mControlledObjects[agent];
        mControlledObjects.Remove(agent);
        mControlledZombies.Remove(agent);

        mLogger.Debug("RemoveControlledZombie: now " + mControlledZombies.Count);
        FireUnitRemovedEvent(unitObj);
    }

    /// <summary>
    /// Called for every unit that is killed, once it has left Units: a dead zombie leaves the
    /// player's control, and any other death is reported through UnitRemoved too, so that the goals
    /// can count what is left. Bodies that will rise are counted in Meatsacks by their Meatsack.
    /// </summary>
    public override void EntityKilled(BaseCharacter obj, WeaponHit killingBlow)
    {
        if (mControlledObjects.ContainsKey(obj))
        {
            RemoveControlledZombie(obj);
        }
        else
        {
            FireUnitRemovedEvent(obj.gameObject);
        }
    }

    public int getFlesh()
    {
        return mFlesh;
    }

    public int getMaxFlesh()
    {
        return maxFlesh;
    }

    public void addFlesh(int amount)
    {
        setFlesh(mFlesh + amount);
    }

    public void removeFlesh(int amount)
    {
        setFlesh(mFlesh - amount);
    }

    /// <summary>
    /// The supply stays between 0 and maxFlesh; FleshSupplyChanged fires only when it changes.
    /// For example, at 900 of 1000 adding 250 gives 1000.
    /// </summary>
    public void setFlesh(int flesh)
    {
        flesh = Mathf.Clamp(flesh, 0, maxFlesh);
        if (flesh == mFlesh)
        {
            return;
        }

        mFlesh = flesh;
        FireFleshSupplyChanged(mFlesh);
    }
}
