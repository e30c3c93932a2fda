/*
 * Stacks this widget's child transforms downward, optionally sorted by name, with spacing between
 * them, and sets the widget height to the stack's total. Layout reruns on start, on enable and
 * from the context menu.
 */
using System;
using UnityEngine;

[Serializable]
public class UIList : UIWidget
{

    public int spacing;

    private BetterList<Transform> _children = new BetterList<Transform>();

    public bool sortByName = true;

    public BetterList<Transform> Children
    {
        get
        {
            return _children;
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        Reposition();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Reposition();
    }

    [ContextMenu("Execute")]
    public virtual void Reposition()
    {

        ResetChildren();
        Invalidate(true);
        RepositionVariableSize();
    }

    private void ResetChildren()
    {

        _children.Clear();

        // Children are collected again on every call, so added or removed children are picked up
        // on the next Reposition.
        for (int i = 0, c = cachedTransform.childCount; i < c; ++i)
        {
            Transform t = cachedTransform.GetChild(i);

            if (t != null)
            {
                _children.Add(t);
            }
        }

        if (sortByName)
        {
            _children.Sort(UIGrid.SortByName);
        }
    }

    protected void RepositionVariableSize()
    {
        float totalHeight = 0f;

        for (int i = 0, imax = _children.size; i < imax; ++i)
        {
            Transform t = _children.buffer[i];

            Vector3 pos = t.localPosition;
            t.localPosition = new Vector3(pos.x, totalHeight, pos.z);
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
            // For heights 30 and 20 with spacing 5, the children sit at y = 0 and y = -35 and the
            // total reaches -60, giving a height of 60 that includes the trailing spacing.
            totalHeight -= b.size.y + spacing;
        }

        height = (int)-totalHeight;

    }

}
