// Stand-in for the NGUI UI kit (UIButton, UIToggle, UIProgressBar, UISlider): headless, written for this project.
// The host delivers UI events as messages (OnClick, OnPress(bool)...) to the object's scripts.
using System;
using System.Collections.Generic;
using UnityEngine;

/// Runs onClick when clicked and shows pressedSprite on the object's UISprite while pressed.
public class UIButton : MonoBehaviour
{
    public string pressedSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    [SerializeField] string mNormalSprite;
    UISprite mSprite;
    bool mInitDone;
    bool mPressed;

    void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        mSprite = GetComponent<UISprite>();
        if (string.IsNullOrEmpty(mNormalSprite) && mSprite != null) mNormalSprite = mSprite.spriteName;
    }

    /// The sprite shown when the button is not pressed; taken from the UISprite when left empty.
    public string normalSprite
    {
        get
        {
            Init();
            return mNormalSprite;
        }
        set
        {
            Init();
            bool showing = mSprite != null && !string.IsNullOrEmpty(mNormalSprite) && mSprite.spriteName == mNormalSprite;
            mNormalSprite = value;
            if (showing || !mPressed) SetSprite(value);
        }
    }

    /// Whether the button takes clicks: its collider's enabled flag (the UI camera hits only enabled
    /// colliders), or the component's own when there is no collider.
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = collider;
            return col == null || col.enabled;
        }
        set
        {
            if (isEnabled == value) return;
            Collider col = collider;
            if (col != null) col.enabled = value;
            else enabled = value;
        }
    }

    void SetSprite(string sprite)
    {
        if (mSprite != null && !string.IsNullOrEmpty(sprite)) mSprite.spriteName = sprite;
    }

    void OnPress(bool isPressed)
    {
        if (!isEnabled) return;
        Init();
        mPressed = isPressed;
        SetSprite(isPressed ? pressedSprite : mNormalSprite);
    }

    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

/// A check box: a click flips value; a change runs onChange with current set to this toggle.
public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        set
        {
            if (mIsActive == value) return;
            mIsActive = value;
            UIToggle before = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = before; }
        }
    }

    [Obsolete("Use 'value' instead")]
    public bool isChecked
    {
        get { return value; }
        set { this.value = value; }
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }
}

/// A value from 0 to 1; a change runs onChange with current set to this bar (when it is active and enabled).
public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            if (current != null || !isActiveAndEnabled) return;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }
}

public class UISlider : UIProgressBar
{
}
