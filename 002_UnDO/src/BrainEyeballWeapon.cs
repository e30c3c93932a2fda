/*
 * Ranged weapon whose attack shows an orb linking the owner's eye to the target. BeginAttack first
 * runs the base ammo, clip and critical checks. It then takes the target's Spine1 bone, or the
 * target root, as destination and the Eye transform on the owner's current LOD model as origin,
 * and starts the ranged animation. EyeballAttack spawns the two effects parented to those
 * transforms and hands the actual hit to the owner's CombatBehavior.
 */
using UnityEngine;

public class BrainEyeballWeapon : UnDO.BaseWeapon
{
    public GameObject orbOriginEffect;
    public GameObject orbDestinationEffect;

    private Transform _orbOrigin;
    private Transform _orbDestination;

    private CombatBehavior _combatBehavior;
    private ZombieAnimationSynchronizer _anim;

    protected override void OnStart()
    {
        // Owner is filled in by BaseEquipable.Start, which calls OnStart after its owner lookup.
        _combatBehavior = owner.CombatBehavior;
        _anim = owner.GetComponent<ZombieAnimationSynchronizer>();

    }


    public override UnDO.BaseWeapon.BeginAttackResult BeginAttack(Transform target)
    {
        UnDO.BaseWeapon.BeginAttackResult result = base.BeginAttack(target);
        if ( result != UnDO.BaseWeapon.BeginAttackResult.Success )
        {
            return result;
        }

        string targetNode = "Spine1";
        bool hasTargetNode = false;
        // Searches the whole target hierarchy, the target included, and takes the first transform
        // named Spine1.
        Transform[] transforms = target.GetComponentsInChildren<Transform>();
        foreach (Transform tran in transforms)
        {
            if (tran.name == targetNode)
            {   
                _orbDestination = tran;
                hasTargetNode = true;
                break;
            }
        }
        if (!hasTargetNode)
        {
            _orbDestination = target.root;
        }

        SimpleLOD simpleLod = owner.transform.GetComponent<SimpleLOD>();
        if (simpleLod != null)
        {
            // Without a SimpleLOD, the origin keeps whatever an earlier attack found, or stays
            // unset.
            _orbOrigin = simpleLod.FindTransformOnCurrentLODModel("Eye");
        }

        _anim.CycleClip();
        _anim.PlayRanged();

        return UnDO.BaseWeapon.BeginAttackResult.Success;
    }

    public override void DoDamage(BaseCharacter target)
    {
        base.DoDamage(target);
    }

    public override void EndAttack()
    {

    }

    public void EyeballAttack()
    {

        // Unity's object truthiness also treats transforms that have since been destroyed as
        // missing.
        if (_orbOrigin && _orbDestination && orbOriginEffect != null && orbDestinationEffect != null)
        {
            // Not pooled, so each attack instantiates new effects. Parenting makes them follow the
            // eye and the target's body.
            GameObject orb = PlayWeaponFX(orbOriginEffect, _orbOrigin.position, Quaternion.identity, false);
            orb.transform.parent = _orbOrigin;
            GameObject dest = PlayWeaponFX(orbDestinationEffect, _orbDestination.position, Quaternion.identity, false);
            dest.transform.parent = _orbDestination;
        }
        else
        {
            Debug.LogWarning("BrainEyeballWeapon: orbOrigin or orbDestination doesn't exist, or couldn't find orbOriginEffect or orbDestinationEffect.");
        }

        if (_combatBehavior != null)
        {
            _combatBehavior.DoAttack();
        }
        else
        {
            Debug.LogWarning("BrainEyeballWeapon: couldn't find CombatBehavior.");
        }
    }
}
