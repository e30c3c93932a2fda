// Stand-in for the NGUI UI kit (UIGrid): headless, written for this project.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// Lays its active children out in rows of maxPerLine (0: one row), left to right, rows going down.
public class UIGrid : MonoBehaviour
{
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted = false;

    public static int SortByName(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }

    void Start() { Reposition(); }

    public void Reposition()
    {
        List<Transform> children = new List<Transform>();
        foreach (Transform child in transform)
            if (child.gameObject.activeSelf) children.Add(child);
        // OrderBy is stable: equal names keep their sibling order
        if (sorted) children = children.OrderBy(t => t, Comparer<Transform>.Create(SortByName)).ToList();
        int x = 0, y = 0;
        foreach (Transform t in children)
        {
            t.localPosition = new Vector3(cellWidth * x, 0f - cellHeight * y, t.localPosition.z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}
