using UnityEngine;

/// <summary>
/// A HUD widget that floats over one unit. BaseCharacter makes it from followHudPrefab under the UI
/// camera and sets target and unit; the options turn it on and off through SetEnabled. It shows
/// the unit's health, and its widgets are hidden while it is switched off, while the unit is dead
/// and while the unit is off screen. It destroys itself once the unit's object is gone.
/// </summary>
public class UnitFollowHUD : MonoBehaviour
{
    public Transform target;
    public BaseCharacter unit;

    /// <summary>
    /// Optional health bar among the widgets, bound to the unit.
    /// </summary>
    public HealthBarHandler healthBar;

    /// <summary>
    /// The point over the target's origin that the widget sits on, in world units.
    /// </summary>
    public Vector3 worldOffset = new Vector3(0f, 2.5f, 0f);

    private bool mEnabled = true;
    private bool mShown = true;
    private Camera mWorldCamera;
    private Camera mUICamera;

    /// <summary>
    /// target and unit are set right after the widget is made, so they are read here and not in
    /// Awake.
    /// </summary>
    void Start()
    {
        if (target != null)
        {
            mWorldCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
        }
        mUICamera = NGUITools.FindCameraForLayer(gameObject.layer);

        if (healthBar != null && unit != null)
        {
            healthBar.setUnitObject(unit);
        }
    }

    /// <summary>
    /// Runs after the units have moved, so the widget sits where the unit is drawn this frame.
    /// </summary>
    void LateUpdate()
    {
        if (target == null)
        {
            if (healthBar != null)
            {
                healthBar.Destroying();
            }
            Destroy(gameObject);
            return;
        }

        bool show = mEnabled && unit != null && unit.IsAlive && mWorldCamera != null && mUICamera != null;
        if (show)
        {
            // Into the world camera's viewport, then out through the UI camera. A point behind the
            // camera (z below 0) or outside 0..1 is off screen.
            Vector3 viewportPos = mWorldCamera.WorldToViewportPoint(target.position + worldOffset);
            show = viewportPos.z > 0f && viewportPos.x >= 0f && viewportPos.x <= 1f
                && viewportPos.y >= 0f && viewportPos.y <= 1f;

            if (show)
            {
                transform.position = mUICamera.ViewportToWorldPoint(viewportPos);
                // Flat on the UI plane, whatever the depth of the unit.
                Vector3 localPos = transform.localPosition;
                localPos.z = 0f;
                transform.localPosition = localPos;
            }
        }

        ShowWidgets(show);
    }

    public void SetEnabled(bool enable)
    {
        mEnabled = enable;
    }

    /// <summary>
    /// The widgets are this object's children. This object stays active so LateUpdate keeps
    /// following the unit and can show them again.
    /// </summary>
    private void ShowWidgets(bool show)
    {
        if (show == mShown)
        {
            return;
        }
        mShown = show;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(show);
        }
    }
}
