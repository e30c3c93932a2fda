using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The unit icon bar of the RTS HUD. It sits on the PlayerManager object, keeps one icon for each
/// unit the player controls, and passes icon clicks on to the RTS controls.
/// </summary>
public class RtsHUD : MonoBehaviour
{
    // One icon: UISprite, UnitIconHandler (with its HealthBarHandler) and a collider for clicks.
    public GameObject unitIconPrefab;
    public UIGrid unitIconsGrid;

    public event Action UnitIconDoubleClickHappened;

    // Flashing swaps the icons between full and this alpha every FLASH_INTERVAL seconds.
    private const float FLASH_ALPHA = 0.3f;
    private const float FLASH_INTERVAL = 0.5f;

    private PL.Prolog mLogger;
    private PlayerManager mPlayerManager;
    private Dictionary<GameObject, UnitIconHandler> mIcons = new Dictionary<GameObject, UnitIconHandler>();

    void Awake()
    {
        mLogger = PL.Prolog.AttachLogger(gameObject);

        // Hooked in Awake, so units that register in a Start all get their icons.
        mPlayerManager = GetComponent<PlayerManager>();
        mPlayerManager.UnitAdded += AddUnitIcon;
        mPlayerManager.UnitRemoved += RemoveUnitIcon;
    }

    private void AddUnitIcon(GameObject unit)
    {
        if (mIcons.ContainsKey(unit))
        {
            return;
        }

        GameObject iconObj = NGUITools.AddChild(unitIconsGrid.gameObject, unitIconPrefab);
        // AddChild resets the scale, so the prefab's own scale is copied back.
        iconObj.transform.localScale = unitIconPrefab.transform.localScale;

        UnitIconHandler icon = iconObj.GetComponent<UnitIconHandler>();
        icon.setRtsHUD(this);
        icon.setUnitObject(unit);
        mIcons.Add(unit, icon);
        mLogger.Debug("RtsHUD: icon added for " + unit.name);

        unitIconsGrid.Reposition();
    }

    private void RemoveUnitIcon(GameObject unit)
    {
        UnitIconHandler icon;
        if (!mIcons.TryGetValue(unit, out icon))
        {
            return;
        }
        mIcons.Remove(unit);

        // A destroyed unit has no handlers left to unhook.
        if (unit != null)
        {
            icon.Destroying();
        }

        // Taken out of the grid first, because Destroy only happens at the end of the frame and
        // the grid would still lay it out.
        icon.transform.parent = null;
        Destroy(icon.gameObject);

        unitIconsGrid.Reposition();
    }

    /// <summary>
    /// Shift and Control work as on a unit in the world.
    /// </summary>
    public void UnitIconClicked(GameObject unitObject)
    {
        RtsControls controls = mPlayerManager.GetRtsControls();
        RtsControls.ActionModifier keys = controls.GetModifiers()
            & (RtsControls.ActionModifier.Shift | RtsControls.ActionModifier.Control);

        controls.ClickUnit(unitObject.GetComponent<BaseCharacter>(), keys | RtsControls.ActionModifier.UnitIconClick);
    }

    /// <summary>
    /// Centers the camera on the unit, as the 'Center on Unit' key does.
    /// </summary>
    public void UnitIconAltClicked(GameObject unitObject)
    {
        RtsControls controls = mPlayerManager.GetRtsControls();
        controls.ClickUnit(unitObject.GetComponent<BaseCharacter>(),
                           RtsControls.ActionModifier.UnitIconClick | RtsControls.ActionModifier.AltClick);
    }

    /// <summary>
    /// Selects the unit and every controlled unit of its type, then raises
    /// UnitIconDoubleClickHappened.
    /// </summary>
    public void UnitIconDoubleClicked(GameObject unitObject)
    {
        RtsControls controls = mPlayerManager.GetRtsControls();
        controls.ClickUnit(unitObject.GetComponent<BaseCharacter>(),
                           RtsControls.ActionModifier.UnitIconClick | RtsControls.ActionModifier.DoubleClick);

        if (UnitIconDoubleClickHappened != null)
        {
            UnitIconDoubleClickHappened();
        }
    }

    /// <summary>
    /// Flashes every icon, those added later too, until FlashButtonsCancel.
    /// </summary>
    public void FlashButtons()
    {
        StopCoroutine("FlashIcons");
        StartCoroutine("FlashIcons");
    }

    public void FlashButtonsCancel()
    {
        StopCoroutine("FlashIcons");
        SetIconsAlpha(1f);
    }

    IEnumerator FlashIcons()
    {
        bool dim = true;
        while (true)
        {
            SetIconsAlpha(dim ? FLASH_ALPHA : 1f);
            dim = !dim;
            yield return new WaitForSeconds(FLASH_INTERVAL);
        }
    }

    private void SetIconsAlpha(float alpha)
    {
        foreach (UnitIconHandler icon in mIcons.Values)
        {
            UISprite sprite = icon.GetComponent<UISprite>();
            if (sprite != null)
            {
                Color color = sprite.color;
                color.a = alpha;
                sprite.color = color;
            }
        }
    }
}
