/*
 * A ranged weapon that drives an EnergyEffect on the same object. BeginAttack starts the effect
 * toward the target, but only after the base attack succeeds, and EndAttack stops it. OnStart
 * throws if the effect component is absent.
 */
using System;
using UnityEngine;
using Behave.Runtime;
using UnDO;

[RequireComponent(typeof(EnergyEffect))]
public class EnergyWeapon : BaseWeapon
{
    private EnergyEffect mEffect;

    #region BaseBehaviorComponent
    protected override void OnStart()
    {
        mEffect = GetComponent<EnergyEffect>();
        if (mEffect == null)
        {
            throw new NullReferenceException("Could not get EnergyEffect for the EnergyWeapon");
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

        var zas = GetComponent<ZombieAnimationSynchronizer>();
        if (zas != null)
        {
            zas.PlayRanged();
        }
        
        // A running effect keeps its first target, so a later BeginAttack does not retarget it.
        if (!mEffect.IsActive)
        {
            mEffect.StartEffect();
            
            mEffect.target = target;
        }

        return BeginAttackResult.Success;
    }

    public override void EndAttack()
    {
        UnityEngine.Debug.Log("EnergyWeapon: EndAttack: Stopping energy effect");
        // mEffect can only be null here if EndAttack arrives before OnStart has run.
        if (mEffect == null || !mEffect.IsActive)
        {
            return;
        }

        mEffect.StopEffect();
    }
    #endregion
}
