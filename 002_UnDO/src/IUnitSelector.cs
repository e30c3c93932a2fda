using UnityEngine;

/// <summary>
/// Something that waits for the player to pick a target through RtsControls.RequestSelect: a unit's
/// ability or a HUD button. Mask and GetTarget tell which units it can take, and the Selected
/// callbacks return true when they accept the click.
/// </summary>
public interface IUnitSelector
{
    /// <summary>
    /// The unit the selector acts for, or null when no unit owns it (a HUD button).
    /// </summary>
    BaseCharacter Owner { get; }

    bool HandlesGroundClicks { get; }

    bool HandlesUnitClicks { get; }

    /// <summary>
    /// The layers of the units it can target.
    /// </summary>
    LayerMask Mask { get; }

    /// <summary>
    /// The unit to mark as a target when bc is found, or null when bc can't be targeted.
    /// </summary>
    BaseCharacter GetTarget(BaseCharacter bc);

    bool UnitSelected(BaseCharacter unit);

    bool GroundSelected(Vector3 position);

    /// <summary>
    /// The pick ended without this selector: cancelled by the player or by the controls.
    /// </summary>
    void SelectCancelled();
}
