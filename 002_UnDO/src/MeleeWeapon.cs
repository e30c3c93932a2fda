/*
 * A melee weapon that plays an animation state on the owner's ZombieAnimationSynchronizer when an
 * attack begins, and finds hand bones on the owner's current SimpleLOD model. DoDamage applies
 * damage and spawns paired blood effects between the right hand and the target's spine or neck
 * bone. MeleeTracerStart attaches tracer effects to the hand bones. OnLodChange re-finds the bones
 * and moves those tracers when the model changes. OnStart must run first to find both components;
 * without a SimpleLOD no bones are found and the bone-based effects are skipped.
 */
using UnityEngine;
using Behave.Runtime;
using UnDO;

/// <summary>
/// Add this melee weapon component to a GameObject to allow objects to perform melee attacks.
/// </summary>
public class MeleeWeapon : BaseWeapon
{
    public GameObject bloodEffectSmall;
    public GameObject bloodEffectLarge;
    public GameObject meleeTracerEffect;

    public string attackingTransformName;

    /// <summary>
    /// Filled by GetAttackingBones, and null until an attack begins or when the owner has no
    /// SimpleLOD.
    /// </summary>
    protected Transform _attackingBoneRightHand;
    protected Transform _attackingBoneLeftHand;

    /// <summary>
    /// Kept between swings so that MeleeTracerStart can reuse a live tracer instead of spawning
    /// another.
    /// </summary>
    private GameObject _tracerInstanceRightHand = null;
    private GameObject _tracerInstanceLeftHand = null;

    private SimpleLOD _lodComponent;
    private ZombieAnimationSynchronizer _animComponent;

    public ZombieAnimationSynchronizer.BaseAnimationState animState = ZombieAnimationSynchronizer.BaseAnimationState.Melee;

    #region BaseBehaviorComponent
    protected override void OnStart()
    {
        base.OnStart();
        
        if (owner != null)
        {
            _animComponent = owner.GetComponent<ZombieAnimationSynchronizer>();
            _lodComponent = owner.GetComponent<SimpleLOD>();
            if (_lodComponent != null)
            {
                _lodComponent.LodChanged += OnLodChange;            // update the bones when the model changes
            }
        }
        else
        {
            mLogger.Debug("MeleeWeapon: Start: Weapon has no owner, cannot find SimpleLOD or ZombieAnimationSynchronizer components!");
        }
    }

    void OnLodChange(SimpleLOD lod)
    {
        // Bones are re-found here only while a tracer exists; otherwise the next BeginAttack finds
        // them.
        if (_tracerInstanceRightHand != null || _tracerInstanceLeftHand != null)
        {
            GetAttackingBones();

            if (_tracerInstanceRightHand != null && _attackingBoneRightHand != null)
            {
                _tracerInstanceRightHand.transform.position = _attackingBoneRightHand.position;
                _tracerInstanceRightHand.transform.parent = _attackingBoneRightHand;
            }
            if (_tracerInstanceLeftHand != null && _attackingBoneLeftHand != null)
            {
                _tracerInstanceLeftHand.transform.position = _attackingBoneLeftHand.position;
                _tracerInstanceLeftHand.transform.parent = _attackingBoneLeftHand;
            }
        }
    }

    void GetAttackingBones()
    {
        if (_lodComponent != null)
        {
            string attackTransform = attackingTransformName;
            // An empty name falls back to "RightHand", while the left bone always uses "LeftHand".
            if (string.IsNullOrEmpty(attackTransform))
                attackTransform = "RightHand";
            _attackingBoneRightHand = _lodComponent.FindTransformOnCurrentLODModel(attackTransform);
            _attackingBoneLeftHand = _lodComponent.FindTransformOnCurrentLODModel("LeftHand");
        }
    }
    #endregion

    #region BaseWeapon
    public override UnDO.BaseWeapon.BeginAttackResult BeginAttack(Transform target)
    {
        var result = base.BeginAttack(target);

        if (result != BeginAttackResult.Success)
        {
            return result;
        }

        if (_animComponent != null) {
            _animComponent.ResetState();
            _animComponent.SetAnimationState(animState, true);
        }

        // Bones are looked up on every attack so that they match the model active at that moment.
        GetAttackingBones();

        return BeginAttackResult.Success;
    }

    protected virtual void DoBloodEffect(Vector3 target, Transform source)
    {
        if (source != null && bloodEffectSmall != null && bloodEffectLarge != null)
        {
            // Both effects play at the hit point: the large one faces back toward the attacker,
            // and the small one faces away along the blow.
            Quaternion rotTo = Quaternion.LookRotation(source.position - target, Vector3.up);
            PlayWeaponFX(bloodEffectLarge, target, rotTo, true);
            Quaternion rotBack = Quaternion.LookRotation(target - source.position, Vector3.up);
            PlayWeaponFX(bloodEffectSmall, target, rotBack, true);
        }
    }

    public override void DoDamage(BaseCharacter target)
    {
        DoDamage(target, this.damage);
        
        if (_attackingBoneRightHand != null && bloodEffectSmall != null && bloodEffectLarge != null)
        {
            SimpleLOD enemyLODComponent = target.transform.GetComponent<SimpleLOD>();
            if (enemyLODComponent != null)
            {
                // Tries "Spine2" first, then "GOAT_ Neck". With neither present, no blood is drawn
                // and a warning is logged.
                Transform target_bone = enemyLODComponent.FindTransformOnCurrentLODModel("Spine2");
                if (target_bone == null)
                {
                    target_bone = enemyLODComponent.FindTransformOnCurrentLODModel("GOAT_ Neck");
                }  
                
                if (target_bone != null)
                {
                    DoBloodEffect(target_bone.position, _attackingBoneRightHand);
                }
                else
                {
                    mLogger.Warn("No targetBone found for blood effect");
                }
            }
        }
    }

    public void MeleeTracerStart()
    {
        if (_attackingBoneRightHand != null && meleeTracerEffect != null)
        {
            // A tracer that still exists is reused by resetting its timer.
            if (_tracerInstanceRightHand == null)
            {
                _tracerInstanceRightHand = PlayWeaponFX(meleeTracerEffect, _attackingBoneRightHand.position, Quaternion.identity, false);
                _tracerInstanceRightHand.transform.parent = _attackingBoneRightHand;
            }
            else
            {
                _tracerInstanceRightHand.GetComponent<DestroyParticlesAfterTime>().ResetStartTime();
            }
            // Only an owner named "tankzombie_unit" also gets a left-hand tracer.
            if (owner.name == "tankzombie_unit")
            {
                if (_tracerInstanceLeftHand == null)
                {
                    _tracerInstanceLeftHand = PlayWeaponFX(meleeTracerEffect, _attackingBoneLeftHand.position, Quaternion.identity, false);
                    _tracerInstanceLeftHand.transform.parent = _attackingBoneLeftHand;
                }
                else
                {
                    _tracerInstanceLeftHand.GetComponent<DestroyParticlesAfterTime>().ResetStartTime();
                }
            }
        }
    }

    #endregion
}
