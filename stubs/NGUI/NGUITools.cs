// Stand-in for the NGUI UI kit (NGUITools, NGUIMath): headless, written for this project.
using UnityEngine;

public static class NGUITools
{
    /// A copy of the prefab (a new empty object when there is none) under parent, at its origin,
    /// unrotated, unit scale, on the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// The camera that draws the layer: a UICamera's first, then the main camera, then any enabled camera.
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        UICamera ui = UICamera.FindCameraForLayer(layer);
        if (ui != null) return ui.cachedCamera;
        Camera cam = Camera.main;
        if (cam != null && (cam.cullingMask & mask) != 0) return cam;
        foreach (Camera c in Camera.allCameras)
            if ((c.cullingMask & mask) != 0) return c;
        return null;
    }
}

public static class NGUIMath
{
    /// The bounds of the enabled widgets on trans and its active children, in trans's local space
    /// (zero size at the origin when there are none).
    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        Matrix4x4 toLocal = trans.worldToLocalMatrix;
        bool any = false;
        Vector3 min = Vector3.zero, max = Vector3.zero;
        foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled) continue;
            foreach (Vector3 corner in w.WorldCorners())
            {
                Vector3 v = toLocal.MultiplyPoint3x4(corner);
                min = any ? Vector3.Min(min, v) : v;
                max = any ? Vector3.Max(max, v) : v;
                any = true;
            }
        }
        Bounds b = new Bounds(min, Vector3.zero);
        b.Encapsulate(max);
        return b;
    }
}
