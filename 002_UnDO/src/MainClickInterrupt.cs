using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The selectors RtsControls asks while it waits for a target pick. A click goes to every selector
/// that takes that kind of click, so all units waiting with the same ability act on one pick.
/// </summary>
public class MainClickInterrupt
{
    private List<IUnitSelector> mSelectors = new List<IUnitSelector>();

    public int Count
    {
        get { return mSelectors.Count; }
    }

    public bool HandlesUnitClicks
    {
        get
        {
            foreach (IUnitSelector selector in mSelectors)
            {
                if (selector.HandlesUnitClicks)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// True while a selector that takes unit clicks waits, so the controls mark the targets.
    /// </summary>
    public bool showTargets
    {
        get { return HandlesUnitClicks; }
    }

    /// <summary>
    /// The layers of every waiting selector's Mask together.
    /// </summary>
    public LayerMask targetMask
    {
        get
        {
            int mask = 0;
            foreach (IUnitSelector selector in mSelectors)
            {
                mask |= selector.Mask.value;
            }
            return mask;
        }
    }

    public bool HandlesGroundClicks
    {
        get
        {
            foreach (IUnitSelector selector in mSelectors)
            {
                if (selector.HandlesGroundClicks)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Replaces the waiting selectors. The list is copied, so the caller may reuse its own.
    /// </summary>
    public void RegisterGroup(List<IUnitSelector> selectors)
    {
        mSelectors = new List<IUnitSelector>(selectors);
    }

    /// <summary>
    /// The first target that a selector whose Mask holds bc's layer gives for it, or null.
    /// </summary>
    public BaseCharacter GetTarget(BaseCharacter bc)
    {
        foreach (IUnitSelector selector in mSelectors)
        {
            if (UnDO.GameUtil.CheckLayerMask(bc.gameObject.layer, selector.Mask))
            {
                BaseCharacter target = selector.GetTarget(bc);
                if (target != null)
                {
                    return target;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// True when at least one selector accepted the unit.
    /// </summary>
    public bool UnitSelected(BaseCharacter unit)
    {
        bool accepted = false;
        // A copy, because a selector's reaction may change the selection and so this list.
        foreach (IUnitSelector selector in mSelectors.ToArray())
        {
            if (selector.HandlesUnitClicks && selector.UnitSelected(unit))
            {
                accepted = true;
            }
        }
        return accepted;
    }

    /// <summary>
    /// True when at least one selector accepted the point.
    /// </summary>
    public bool GroundSelected(Vector3 position)
    {
        bool accepted = false;
        foreach (IUnitSelector selector in mSelectors.ToArray())
        {
            if (selector.HandlesGroundClicks && selector.GroundSelected(position))
            {
                accepted = true;
            }
        }
        return accepted;
    }

    /// <summary>
    /// Empties the group, then tells each selector that was in it.
    /// </summary>
    public void Cancel()
    {
        List<IUnitSelector> cancelled = mSelectors;
        mSelectors = new List<IUnitSelector>();

        foreach (IUnitSelector selector in cancelled)
        {
            selector.SelectCancelled();
        }
    }

    /// <summary>
    /// Takes out the selectors that the unit owns, as when it is deselected, and tells them.
    /// </summary>
    public void Remove(BaseCharacter unit)
    {
        List<IUnitSelector> removed = new List<IUnitSelector>();
        for (int i = mSelectors.Count - 1; i >= 0; i--)
        {
            // Compared by reference: a destroyed unit equals null, which is the Owner of a HUD
            // button.
            if (ReferenceEquals(mSelectors[i].Owner, unit))
            {
                removed.Add(mSelectors[i]);
                mSelectors.RemoveAt(i);
            }
        }

        foreach (IUnitSelector selector in removed)
        {
            selector.SelectCancelled();
        }
    }
}
