/*
 * A melee weapon that treats targets on the flesh layer as food and anything else as an enemy to
 * fight. BeginAttack picks the feast animation for flesh, and otherwise restores the animation
 * captured in OnStart. DoDamage either bites flesh for fleshPerBite, or deals a crippling hit to
 * others. If that hit kills a target that has a RagdollControl, the owner is sent after the flesh
 * character under the ragdoll's hips. If the target survives, the attack ends and the owner is
 * stunned. mIsEndingAttack keeps EndAttack from re-entering while commands or weapon switches are
 * in progress.
 */
using UnityEngine;
using Behave.Runtime;
using UnDO;

public class ConsumeFleshWeapon : MeleeWeapon
{
    public int fleshPerBite =  10;
    public ZombieAnimationSynchronizer.BaseAnimationState consumeAnim = ZombieAnimationSynchronizer.BaseAnimationState.Feast;
    public ParticleSystem bloodEffectExplode;

    private ZombieAnimationSynchronizer.BaseAnimationState mStartAnim;

    private bool mIsEndingAttack = false;

    #region BaseBehaviorComponent
    protected override void OnStart()
    {
        base.OnStart();

        // Saves the animation set in the inspector before BeginAttack overwrites animState, so
        // that non-flesh targets get it back.
        mStartAnim = animState;
    }
    #endregion

    #region BaseWeapon
    public override UnDO.BaseWeapon.BeginAttackResult BeginAttack(Transform target)
    {
        if (GameUtil.LayerFlesh == target.gameObject.layer)
        {
            animState = consumeAnim;
        }
        else
        {
            animState = mStartAnim;         
        }

        return base.BeginAttack(target);
    }

    public override void DoDamage(BaseCharacter target)
    {
        if (GameUtil.LayerFlesh != target.gameObject.layer)
        {   // bad enemies, get outta here!
            WeaponHit dmg = new WeaponHit(this.damage, this, target, this.owner);
            dmg.IsCrippling = true;
            dmg.CancelResurrectionIfDestroyed = true;
            target.DoDamage(dmg);

            if (!target.IsAlive)
            {   // anyone we destroy becomes food, but only if its made of meat
                RagdollControl rdc = target.GetComponent<RagdollControl>();
                if (rdc != null)
                {
                    Transform hips = rdc.Hips;
                    BaseCharacter edible = null;
                    if (hips != null)
                    {
                        edible = hips.GetComponentInChildren<BaseCharacter>();
                        mLogger.Info("ConsumeFlesh: found flesh character on victim");
                    }
                    
                    if (edible == null)
                    {
                        mLogger.Warn("ConsumeFleshWeapon: destroyed target but no flesh found :(");
                    }

                    // The flag is raised around the pursue command and the tick, so any EndAttack
                    // reached during them returns at once instead of switching back to
                    // MeleeWeapon.
                    mIsEndingAttack = true;
                    // edible is still null here when no flesh character was found under the hips,
                    // and it is passed on as it is.
                    owner.CombatAgent.Commandable.PursueEnemy(edible);         // sent zombie to seek out food automatically
                    owner.CombatAgent.TickNextFrame();
                    mIsEndingAttack = false;
                }
            }
            else
            {   // exit the weapon state and go back to melee
                EndAttack();
                if (target.gameObject.layer != GameUtil.LayerHumans)
                {
                    // Only non-human survivors clear the enemy; a human that survives stays the
                    // current enemy.
                    owner.CombatBehavior.SetEnemy(null);                // looks like it reselects target from this situation
                }

                // get stunned by the enemy to prevent immediate re-acquisition of target
                WeaponHit stun = new WeaponHit(0, this, owner, target);
                stun.StunSeconds = 1.0f;
                owner.CombatAgent.Stun(stun);
            }
        }
        else
        {   // get some food - do a bite!
            DoDamage(target, fleshPerBite);

            if (!target.IsAlive)
            {
                // LookRotation(Vector3.up) points the burst effect straight up from the eaten
                // target.
                Quaternion rot = Quaternion.LookRotation(Vector3.up);
                PlayWeaponFX(bloodEffectExplode.gameObject, target.transform.position, rot, true);
            }
        }

        // create the blood effect
        if (_attackingBoneRightHand != null)
        {
            // With the owner facing +z, the blood appears at the hand position plus (0, 0.3, 0.5),
            // which is half a unit ahead and 0.3 up.
            Vector3 offset = owner.transform.forward * 0.5f + new Vector3(0.0f, 0.3f, 0.0f);
            DoBloodEffect(_attackingBoneRightHand.position + offset, owner.transform);
        }
    }

    public override void EndAttack()
    {
        if (mIsEndingAttack)
        {
            return;
        }

        mLogger.Debug("ConsumeFleshWeapon: EndAttack");
        // Setting the flag before SetWeapon stops a nested EndAttack during the switch from
        // starting the switch again.
        mIsEndingAttack = true;

        owner.CombatBehavior.SetWeapon<MeleeWeapon>();

        mIsEndingAttack = false;
    }
    #endregion

}
