/*
 * Keeps one HUD button per tracked unit under the grid named "HUDUnitIconsGrid". Start finds the
 * grid and subscribes to the player manager's unit added and removed events. AddUnit creates a
 * button child from the prefab and records the unit-to-button pair. RemoveUnit drops the pair and
 * destroys the button. Every change repositions the grid. If Start finds no grid, it returns
 * before subscribing, and later adds are refused.
 */
using UnityEngine;
using System.Collections.Generic;


public class HUDTester : MonoBehaviour
{
    public GameObject UnitButtonPrefab;

    private UIGrid HUDUnitIconsGrid;

    /// <summary>
    /// Keyed by the unit's GameObject. The duplicate check in AddUnit keeps each unit at most once.
    /// </summary>
    Dictionary<GameObject, GameObject> unitButtonMap = new Dictionary<GameObject, GameObject>();

    void Start()
    {
        GameObject tempObj = GameObject.Find("HUDUnitIconsGrid");
        if (tempObj != null)
        {
            HUDUnitIconsGrid = tempObj.GetComponent<UIGrid>();
        }

        if (HUDUnitIconsGrid == null)
        {
            Debug.Log("Can not find HUD UI panel");
            return;
        }

        if (PlayerManager.Instance != null)
        {
            // The BaseCharacter overloads are the ones attached here; they forward to the
            // GameObject versions.
            PlayerManager.Instance.UnitAdded += AddUnit;
            PlayerManager.Instance.UnitRemoved += RemoveUnit;
        }

		LayoutButtons(); // layout buttons after adding the player's start unit, so it stays the correct size.
    }

    public void AddUnit(BaseCharacter unit)
    {
        AddUnit(unit.gameObject);
    }

    public void AddUnit(GameObject unit)
    {
        if (HUDUnitIconsGrid == null)
        {
            Debug.Log("No unit icons grid!!!  Can not add unit icon");
            return;
        }

        if (unitButtonMap.ContainsKey(unit))
        {
            Debug.Log("Unit is already registered.  Will not add unit again.");
            return;
        }

        // AddChild parents the new instance under the grid, which puts it into the set that
        // Reposition lays out.
        GameObject buttonObj = NGUITools.AddChild(HUDUnitIconsGrid.gameObject, UnitButtonPrefab);
        if (buttonObj == null)
        {
            Debug.Log("failed to create unit button");
            return;
        }

        // make sure scale is what we want (hack)
        Vector3 scale = UnitButtonPrefab.transform.localScale;
        buttonObj.transform.localScale = scale;

        // add the unit/button pair to the map
        unitButtonMap.Add(unit, buttonObj);

		LayoutButtons();
    }

    public void RemoveUnit(BaseCharacter unit)
    {
        RemoveUnit(unit.gameObject);
    }

    /// <summary>
    /// Units that are not in the map are ignored, so removing the same unit twice does nothing the
    /// second time.
    /// </summary>
    public void RemoveUnit(GameObject unit)
    {
        if (unitButtonMap.ContainsKey(unit))
        {
            GameObject button = unitButtonMap[unit];
            unitButtonMap.Remove(unit);

            LayoutButtons();

            Destroy(button);
        }
    }

    // layout buttons, repositioning the table
    void LayoutButtons()
    {
        // Guards AddUnit and RemoveUnit as well as Start, because all three call this method.
        if (HUDUnitIconsGrid == null)
        {
            Debug.Log("No unit icons grid!!!  Can not layout unit icons");
            return;
        }

        HUDUnitIconsGrid.Reposition();
    }

}
