/*
 * A special ability that, when activated, asks the RTS controls for a unit selection. When a human
 * is picked, it orders the owner to pursue that unit with its MindControlWeapon. It subscribes to
 * the weapon's WeaponUsed event; the first use unsubscribes and starts a cooldown that clears
 * _isReady for cooldownTime seconds. Cancelling the selection only resets abilityState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnDO;

public class MindControlAbility : SpecialAbility, IUnitSelector
{
    public enum AbilityState
    {
        Inactive,
        WaitForTarget
    }

    public AbilityState abilityState;

    /// <summary>
    /// Activate does not check _isReady or owner; it always requests a selection and returns true.
    /// </summary>
    public override bool Activate()
    {
        abilityState = AbilityState.WaitForTarget;

        PlayerManager.Instance.GetRtsControls().RequestSelect(this);

        return true;
    }

    public bool HandlesGroundClicks
    {
        get {
            return false; 
        }
    }
    public bool HandlesUnitClicks
    {
        get
        {
            return true;
        }
    }

    public BaseCharacter GetTarget(BaseCharacter bc)
    {
        // Every unit is returned as it is; only UnitSelected checks the layer.
        return bc;
    }

    public LayerMask Mask
    {
        get {
            return GameUtil.LayerHumansMask;
        }
    }

    /// <summary>
    /// Callback issued when this IUnitSelector has determined that a unit has been selected.
    /// </summary>
    public bool UnitSelected(BaseCharacter unit)
    {
        if (!owner || !unit)
        {
            return false;
        }

        if (!GameUtil.CheckLayerMask(unit.gameObject.layer, GameUtil.LayerHumansMask))
        {
            return false;
        }

        MindControlWeapon weapon = owner.CombatBehavior.GetWeapon<MindControlWeapon>();
        if (!weapon)
        {
            mLogger.Error("No MindControlWeapon found!");
            return false;
        }

        // Removing before adding keeps a single subscription when several targets are picked
        // before the weapon fires, so one use starts one cooldown.
        weapon.WeaponUsed -= OnWeaponUsed;
        weapon.WeaponUsed += OnWeaponUsed;

        owner.CombatAgent.Commandable.PursueEnemy(unit, weapon);

        return true;
    }

    private void OnWeaponUsed(MindControlWeapon weapon)
    {
        // Unsubscribing at once means later uses of the weapon that were not ordered through this
        // ability start no cooldown.
        weapon.WeaponUsed -= OnWeaponUsed;

        StartCoroutine(Cooldown());
    }

    private IEnumerator Cooldown()
    {
        // A cooldown that is already running is left alone rather than restarted.
        if (!_isReady)
        {
            mLogger.Warn("Cooldown started while already inactive!");

            yield break;
        }

        mLogger.Info("Starting cooldown " + cooldownTime);

        _isReady = false;

        yield return new WaitForSeconds(cooldownTime);

        _isReady = true;
    }

    /// <summary>
    /// Callback issued when this IUnitSelector has determined that the target is on the ground.
    /// </summary>
    public bool GroundSelected(Vector3 position)
    {
        return false;
    }

    /// <summary>
    /// This is called if the reticle selection is cancelled by the user
    /// </summary>
    public void SelectCancelled()
    {
        abilityState = AbilityState.Inactive;

        mLogger.Info("Mind control cancelled");
    }

    BaseCharacter IUnitSelector.Owner {
        get { return Owner; }
    }
}
