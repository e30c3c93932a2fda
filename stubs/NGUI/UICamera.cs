// Stand-in for the NGUI UI kit (UICamera, UIAnchor): headless, written for this project.
// The host raycasts nothing: it sends UI events (OnClick, OnPress(bool), OnHover(bool), OnDoubleClick) itself,
// setting currentTouchID first when the button matters (-1 left, -2 right, -3 middle mouse button).
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    /// The touch or mouse button of the event being handled.
    public static int currentTouchID = -1;

    /// Every UICamera that has woken, in order of creation.
    static readonly List<UICamera> sList = new List<UICamera>();

    internal Camera cachedCamera { get { return GetComponent<Camera>(); } }

    void Awake() { sList.Add(this); }

    void OnDestroy() { sList.Remove(this); }

    /// The UICamera whose camera draws the layer (the one with the highest depth), or null.
    public static UICamera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        UICamera best = null;
        foreach (UICamera cam in sList)
        {
            Camera c = cam != null ? cam.cachedCamera : null;
            if (c == null || (c.cullingMask & mask) == 0) continue;
            if (best == null || c.depth > best.cachedCamera.depth) best = cam;
        }
        return best;
    }
}

/// Only a marker here: nothing is anchored headless.
public class UIAnchor : MonoBehaviour
{
}
