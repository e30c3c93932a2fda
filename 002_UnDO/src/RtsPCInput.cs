/*
 * Turns raw mouse and keyboard state into RTS commands for a controller built on RtsControls. Each
 * frame OnUpdateInputState handles hotkeys, recomputes the modifier flags and handles
 * control-group digits. It then runs the handler for the current mState, which moves between
 * Default, MouseDown, Selecting, Spawning and PostSpawn as buttons go down and up. Selection,
 * clicks, spawning and groups are carried out by inherited members that this class calls. Camera
 * locking, altitude and rotation are forwarded to the RtsPCCamera on the same GameObject, which
 * Awake requires.
 */
using System;
using UnDO;
using UnityEngine;

public class RtsPCInput : RtsControls 
{ 
    /// <summary>
    /// Mouse button indices in Unity's numbering (0 left, 1 right, 2 middle): action issues context
    /// commands, rangedAttack issues ranged attacks, press selects and clicks, and cancelSpawnMouse
    /// or cancelSpawnKey aborts spawning.
    /// </summary>
    public int action = 1;
    public int cancelSpawnMouse = 1;
    public KeyCode cancelSpawnKey = KeyCode.Escape;
    public int rangedAttack = 2;
    public int press = 0;

    /// <summary>
    /// Time of the previous release of the press button, used for double-click detection.
    /// </summary>
    private float mLastClickTime;
    /// <summary>
    /// Recomputed each frame by UpdateModifiers and returned from both OnUpdateInputState and
    /// GetModifiers.
    /// </summary>
    private ActionModifier mModifiers;
    private RtsPCCamera mCamera;

    public override float TargetAltitude
    {
        get { return base.TargetAltitude; }

        // Keeps the base value and the camera's target in step; the camera then clamps the target
        // and eases toward it on its own.
        set
        {
            base.TargetAltitude = value; 
            mCamera.mTargetAltitude = value;
        }
    }

    public override float TargetRotation
    {
        get { return base.TargetRotation; }

        set
        {
            base.TargetRotation = value;

            // Starts a coroutine that turns the camera rig toward the requested yaw; the angle is
            // negated to match the sign RtsPCCamera uses for keyboard rotation.
            StartCoroutine(Util.ObjectSeekRotation( mCamera.transform, 
                                                    Quaternion.AngleAxis(-value,Vector3.up),
                                                    2.0f,
                                                    0.03f ));
        }
    }

    public override void LockCameraControls( bool lockCamera )
    {
        mCamera.LockCameraControls(lockCamera);
    }

    protected override void Awake()
    {
        // Base setup runs first; a missing camera is then logged and thrown at startup instead of
        // surfacing later as a null dereference in the property setters.
        base.Awake();

        mCamera = GetComponent<RtsPCCamera>();

        if( mCamera == null )
        {
            var exception = new NullReferenceException("Couldn't find RtsPCCamera component");

            mLogger.Error(exception.Message);

            throw exception;
        }
    }

    /// <summary>
    /// Pairs a key with the exact modifier set it requires.
    /// </summary>
    public class InputCmd
    {
        public ActionModifier modifier;
        public KeyCode keyCode;
    }

    /// <summary>
    /// True only when the current modifiers equal cmd.modifier exactly and the key went down this
    /// frame, so Shift plus DoubleClick does not match a Shift-only command.
    /// </summary>
    private bool CheckCmd(InputCmd cmd)
    {
        if (mModifiers == cmd.modifier)
        {
            if (Input.GetKeyDown(cmd.keyCode))
            {
                return true;
            }
        }
        return false;
    }

    protected override ActionModifier OnUpdateInputState() 
    {
        // Modifiers are refreshed before the state handlers, so a release handled in
        // MouseDownUpdate sees this frame's DoubleClick flag.
        CheckHotkeys();
        UpdateModifiers();
        UpdateGroups();

        // Default and WaitForSelect share one handler, which checks mState itself to tell them
        // apart.
        switch( mState )
        {
            case RtsState.Default:
            case RtsState.WaitForSelect:
                DefaultUpdate();
                break;

            case RtsState.MouseDown:
                MouseDownUpdate();
                break;

            case RtsState.Spawning:
                SpawnZombieUpdate();
                break;

            // After a spawn, waits for the press button to be released before accepting new
            // clicks.
            case RtsState.PostSpawn:
                if( Input.GetMouseButtonUp(press) )
                {
                   mState = RtsState.Default;
                }
                break;

            case RtsState.Selecting:
                SelectingUpdate();
                break;
        }   

        return GetModifiers();
    }
   
    void CheckHotkeys()
    {
        var playerManager = PlayerManager.Instance as RtsPlayerManager;

        // Escape and the buttons below form one else-if chain, so at most one of them acts per
        // frame; "Select All" is checked separately and can fire in the same frame.
        if( Input.GetKeyDown( KeyCode.Escape ) )
        {
            if (mState == RtsState.WaitForSelect)
            { 
                CancelWaitForSelect();
            }
            else
            {
                DeselectAll();
            }
        }   
        else if( Input.GetButtonDown("Center on Unit") )
        {                       
            if( mSelectedBodies != null && mSelectedBodies.Count > 0 )
            {
                // Clicks the first selected body with the UnitIconClick and AltClick flags; a null
                // first entry means nothing happens, and later entries are not tried.
                var unit = mSelectedBodies[0];

                if( unit != null )
                {
                    var modifier = ActionModifier.UnitIconClick | ActionModifier.AltClick;

                    ClickUnit( unit, modifier );
                }
            }
        }
        else if( Input.GetButtonDown("Power Attack") )
        {
            // use power on all selected units
            SelectionUsePowerAttack();          
        }
        else if( Input.GetButtonDown("Pause") && playerManager.pauseMenu != null )
        {
            // Pause toggles according to whether the menu's GameObject is currently active.
            if( playerManager.pauseMenu.gameObject.activeSelf )
            {
                playerManager.pauseMenu.HidePauseMenu();
            }
            else
            {
                playerManager.pauseMenu.ShowPauseMenu();
            }
        }

        if( Input.GetButtonDown("Select All") )
        {
            SelectAll();
        }
    }

    void UpdateModifiers()
    {
        // Shift and Control are exclusive here, and Shift wins when both are held.
        mModifiers = ActionModifier.None;

        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) 
        {
            mModifiers = ActionModifier.Shift;
        }
        else if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            mModifiers = ActionModifier.Control;
        }

        if (Input.GetMouseButtonUp(press))
        {
            // A release within 0.2 s of the previous one adds DoubleClick; because the time is
            // updated on every release, releases at 1.00, 1.15 and 1.30 s mark both the second and
            // the third as double clicks.
            if (Time.time - mLastClickTime < .2f)
            {
                mModifiers |= ActionModifier.DoubleClick;
            }
            mLastClickTime = Time.time;
        }
    }

    void UpdateGroups()
    {
        // Returns early unless some key went down this frame, skipping the ten digit checks.
        if (!Input.anyKeyDown) return;

        var group = -1;
        // The chain picks the lowest digit pressed this frame.
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            group = 0;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            group = 1;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            group = 2;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            group = 3;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            group = 4;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            group = 5;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            group = 6;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            group = 7;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            group = 8;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            group = 9;
        }

        if (group != -1)
        {
            bool control = false;

            // The create-group modifier is Shift when running in the editor and Control in a
            // player build; without it the digit selects the existing group.
            if (Application.isEditor)
            {
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    control = true;
                }
            }
            else
            {
                if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                {
                    control = true;
                }
            }

            if (control)
            {
                CreateGroup(group);
            }
            else
            {
                SelectGroup(group);
            }
        }
    }

    public override ActionModifier GetModifiers()
    {
        return mModifiers;
    }

    void MouseDownUpdate()
    {
        // Top-left-origin coordinates, matching mStartSelect.
        var screenPos = GetScreenPosition();

        // Releasing before the cursor moves more than 3 pixels counts as a click, sent with this
        // frame's modifiers in bottom-left-origin coordinates; moving farther first turns the
        // press into a drag selection.
        if (!Input.GetMouseButton(press))
        {                   
            var modifier = GetModifiers();

            MainClick( GetScreenPoint(), modifier );

            mState = RtsState.Default;
        }
        else if (Vector2.Distance(screenPos, mStartSelect) > 3)
        {
            mEndSelect = screenPos;
            mState = RtsState.Selecting;
        }  
    }

    void DefaultUpdate()
    {
        var cursorPos = GetScreenPoint();        

        // Right button, or Command plus the press button, counts as the context action; it is
        // tested first so a Command-click never starts a selection.
        var isContextButtonPressed = 
            Input.GetMouseButtonDown(action) ||
            ((( Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand) ) && Input.GetMouseButtonDown(press)));

        if( isContextButtonPressed)
        {
            if (!IsInHud(cursorPos))
            {
                ActionClick(ActionModifier.None, GetScreenPoint());
            }
        }
        else if( Input.GetMouseButtonDown(press) )
        {   
            // While waiting for a target, a press clicks at once instead of entering MouseDown, so
            // no drag selection can start.
            if (mState == RtsState.WaitForSelect)
            {
                if (!IsInHud(cursorPos))
                {
                    MainClick(GetScreenPoint(), ActionModifier.None);
                }
            }
            else 
            {
                // Presses over the HUD change no state here.
                if (!IsInHud(cursorPos))
                {
                    mState = RtsState.MouseDown;
                    // Records the drag origin that MouseDownUpdate measures later positions
                    // against.
                    mStartSelect = GetScreenPosition();
                }
            }
        }
        else if( Input.GetMouseButtonDown(rangedAttack) )  
        {           
            if( !IsInHud(cursorPos) )
            {
                // The middle button issues an action flagged as a ranged attack.
                ActionClick(ActionModifier.RangedAttack, GetScreenPoint());
            }
        }
    }

    void SpawnZombieUpdate()
    {
        // Cancelling takes priority over placing, and the return skips the PostSpawn check below.
        if( Input.GetMouseButtonDown(cancelSpawnMouse) || Input.GetKeyDown(cancelSpawnKey) )
        {
            OnCancelSpawn();
            return;
        }
        else if( Input.GetMouseButtonDown(press) )
        {
            if( !IsInHud( GetScreenPoint() ) )
            {
                OnSpawnZombie( GetScreenPoint() );
            }
        }

        // If spawning moved the state to PostSpawn and the button is already up, returns straight
        // to Default; otherwise the PostSpawn case in OnUpdateInputState waits for the release.
        if( mState == RtsState.PostSpawn )
        {
            var pressed = Input.GetMouseButton( press );
            if( !pressed )
            {
                 mState = RtsState.Default; 
            }
        }
    }

    void SelectingUpdate()
    {
        if( !Input.GetMouseButton(press) )
        {                   
            mState = RtsState.Default;  
        }
        // Runs even on the release frame, so the final rectangle ends at the release position.
        mEndSelect = GetScreenPosition();
    }

    Vector3 GetScreenPoint()
    {
        // Unity screen coordinates, origin at bottom-left, z 0.
        return new Vector3( Input.mousePosition.x, Input.mousePosition.y, 0.0f );
    }

    Vector2 GetScreenPosition()
    {        
        // Flips y to a top-left origin, e.g. on a 1080-pixel-high screen a cursor at y 100 becomes
        // 980; the selection rectangle corners use this form.
        return new Vector2( Input.mousePosition.x, Screen.height - Input.mousePosition.y ); 
    }   
} 
