#define LOG_FINE
#define LOG_ERROR
#define LOG_WARN
#define LOG_INFO

using System.Collections.Generic;
using UnityEngine;
using UnDO;

/// <summary>
/// Ability that lets the owner pick a human or a killable flesh creature and then send it to attack
/// with its ConsumeFleshWeapon.
/// </summary>
public class ConsumeFleshAbility : SpecialAbility, IUnitSelector
{
    public enum AbilityState
    {
        Inactive,
        WaitForTarget
    }

    public AbilityState abilityState;
    
    private List<BaseCharacter> mSelectionPreviews;

    #region IUnitSelector
    public LayerMask Mask
    {
        get {
            return GameUtil.LayerHumansMask | GameUtil.LayerFleshMask;
        }
    }

    /// <summary>
    /// Returns the unit the reticle should lock on to, or null if it can't be targeted. Humans
    /// always qualify. Flesh qualifies only when it carries TransferPain, and then the grounded
    /// stand-in below it is given. Every other layer, and the owner itself, gives null.
    /// </summary>
    public BaseCharacter GetTarget(BaseCharacter bc)
    {
        if (!bc)
            return null;
        if (bc == owner)    // can't select self
            return null;

        if (bc.gameObject.layer == GameUtil.LayerHumans) {          // normal humans are kosher game
            return bc;
        }
        else if (bc.gameObject.layer == GameUtil.LayerFlesh) {      // a creature made out of flesh
            // see if they're killable (by looking for the TransferPain component)
            TransferPain pain = bc.GetComponent<TransferPain>();
            if (pain != null) {
                // we know the target is destroyable...
                // we now need to sub-in the grounded target so the movement ends on the ground
                GroundedTransform gt = bc.GetComponentInChildren<GroundedTransform>();
                BaseCharacter gtbc = null;
                // Without a GroundedTransform, an empty child is built at the target's own origin.
                // Zero local position and rotation and unit scale make it sit exactly on the
                // target.
                if (gt == null)
                {   // create a dummy gt object
                    GameObject go = new GameObject("grounded_dummy");
                    gt = go.AddComponent<GroundedTransform>();
                    gtbc = go.AddComponent<BaseCharacter>();

                    // put it in the right spot:
                    go.transform.parent = bc.transform;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localScale = Vector3.one;
                }
                else
                {
                    gtbc = gt.GetComponent<BaseCharacter>();
                    // The ground finder may be disabled at this point, so it is switched on here
                    // rather than left until its Update.
                    gt.enabled = true;  // this makes sure the ground finder is on - normally this happens in Update.
                }

                return gtbc;
            }
        }
        return null;
    }

    /// <summary>
    /// Without an owner nothing is requested and false is returned. The state is set before the
    /// request so it already reads WaitForTarget when the selection starts.
    /// </summary>
    public override bool Activate()
    {
        if (!owner)
            return false;

        abilityState = AbilityState.WaitForTarget;

        PlayerManager.Instance.GetRtsControls().RequestSelect(this);

        return true;
    }

    public override IUnitSelector GetSelector()
    {
        return this;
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

    public bool UnitSelected(BaseCharacter unit)
    {
        if (!owner || !unit)
        {
            return false;
        }

        // This check also admits the zombie layer, which is wider than Mask.
        if (!GameUtil.CheckLayerMask(unit.gameObject.layer,
                                     GameUtil.LayerZombiesMask | GameUtil.LayerHumansMask | GameUtil.LayerFleshMask))
        {
            return false;
        }

        if (unit == owner)    // can't select self
            return false;

        ConsumeFleshWeapon weapon = owner.CombatBehavior.GetWeapon<ConsumeFleshWeapon>();
        if (weapon == null) {
            mLogger.Error("No ConsumeFleshWeapon found!");
            return false;
        }

        owner.CombatAgent.Commandable.PursueEnemy(unit, weapon);

        return true;
    }

    public bool GroundSelected(Vector3 position)
    {
        return false;
    }

    /// <summary>
    /// This is called if the reticle selection is cancelled by the user
    /// </summary>
    public void SelectCancelled()
    {
        // Only a cancel puts the state back to Inactive.
        abilityState = AbilityState.Inactive;

        if (owner) {
            owner.mLogger.Info("Consume flesh cancelled");
        }
    }
    #endregion

    BaseCharacter IUnitSelector.Owner {
        get { return Owner; }
    }
}
