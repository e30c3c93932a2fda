/*
 * Turns touch gestures into RTS input: one-finger taps, double taps, drags and long presses
 * select, act or spawn, while two-finger drags, pinches and twists pan, zoom and rotate the
 * camera. Awake adds the recognizers to this object, and OnEnable and OnDisable attach and detach
 * their handlers; the three camera handlers go through LockCameraControls so they can be switched
 * off on their own. A camera gesture claims mCameraState only from Default, and pinch and twist
 * moves both run while it is Zooming or Rotating. Panning leaves a gliding momentum, and
 * LateUpdate eases the pivot's yaw toward TargetRotation.
 */
using UnityEngine;
using System.Collections;

public class RtsTouchControls : RtsControls {

	#region Camera

    /// <summary>
    /// Which camera gesture holds the camera; taps and starting a selection box work only in
    /// Default.
    /// </summary>
    public enum CameraState {
        Default,
        Panning,
        Zooming,
        Rotating
    }

    /// <summary>
    /// Last pan delta in the 1024x768 reference space; CameraMomentum keeps moving by it while
    /// shrinking it, and a zero vector means no glide.
    /// </summary>
    Vector2 momentumDelta;
    /// <summary>
    /// Seconds after which a glide is cut off.
    /// </summary>
    public float momentumDuration = 2f;
    public float momentumMultiplier = 2.5f;
    /// <summary>
    /// A glide ends once both delta axes fall below this.
    /// </summary>
    public float momentumCutoff = 0.5f;

    /// <summary>
    /// Pan speed factor, recomputed from camera height in each Pan and reused by the glide.
    /// </summary>
    float dragSpeed = 0.1f;

	#endregion
    
    TapRecognizer tapRecognizer;
    TapRecognizer doubleTapRecognizer;
    DragRecognizer dragRecognizer;
    DragRecognizer twoFingerDragRecognizer;
    PinchRecognizer pinchRecognizer;
    TwistRecognizer twistRecognizer;
    LongPressRecognizer longPressRecognizer;

    /// <summary>
    /// Starts true so that the LockCameraControls(false) call in Awake passes its change test and
    /// attaches the camera handlers.
    /// </summary>
    bool _isCameraLocked = true;

	#region Camera Zoom Related Members

	/// <summary>
	/// Pan speeds at minimum and maximum altitude, blended linearly in Pan.
	/// </summary>
	float dragSpeedMin = 0.25f;
	float dragSpeedMax = 0.6f;
	/// <summary>
	/// Twist steps of this many degrees or less are ignored.
	/// </summary>
	float minRotationDelta = 2;

	float zoomSpeed = 1f;
    /// <summary>
    /// Per-second rate at which the camera height chases TargetAltitude during a pinch.
    /// </summary>
    float altitudeInterpolationFactor = 10f;

    /// <summary>
    /// SmoothDampAngle's velocity state, carried between LateUpdate calls.
    /// </summary>
    float rotationVelocity = 0.0f;
    Camera mCamera;
    CameraState mCameraState = CameraState.Default;
    Transform cameraPivot;

	#endregion

    void OnEnable()
    {
        tapRecognizer.OnGesture += HandleTapGesture;
        doubleTapRecognizer.OnGesture += HandleDoubleTapGesture;
        dragRecognizer.OnGesture += HandleDragGesture;
        longPressRecognizer.OnGesture += HandleLongPressGesture;

        // OnDisable detached the camera handlers but kept the lock, so the lock is set first and
        // the kept one then applied again, which attaches them when the camera is unlocked.
        bool camLocked = _isCameraLocked;
        LockCameraControls(true);
        LockCameraControls(camLocked);
    }

    /// <summary>
    /// A one-finger drag becomes a selection box once it has moved more than 25 pixels (625 is 25
    /// squared) and no camera gesture is running. Any state other than Started or InProgress ends
    /// the selection.
    /// </summary>
    void HandleDragGesture(DragGesture gesture)
    {
        if (gesture.State == GestureRecognitionState.Started)
        {
        }
        else if (gesture.State == GestureRecognitionState.InProgress)
        {
            if (mState != RtsState.Selecting && mCameraState == CameraState.Default)
            {
                if (gesture.TotalMove.sqrMagnitude > 625f)
                {
                    StartSelecting(gesture.StartPosition);
                }
            }
            if (mState == RtsState.Selecting)
            {
                // Flips y so the origin is at the top, matching mStartSelect from StartSelecting.
                mEndSelect = new Vector2(gesture.Position.x, Screen.height - gesture.Position.y);
            }
        }
        else
        {
            EndSelect();
        }
    }

    /// <summary>
    /// Returns to Default only from Selecting, so Spawning survives camera gestures.
    /// </summary>
    void EndSelect()
    {
        if (mState == RtsState.Selecting)
        {
            mState = RtsState.Default;
        }
    }

    /// <summary>
    /// Any two-finger drag cancels a selection box. Panning starts only from Default; a drag begun
    /// during a pinch or twist moves nothing, and its end starts a glide that stops at once because
    /// the delta stays zero.
    /// </summary>
    void HandleTwoFingerDragGesture(DragGesture gesture)
    {
        EndSelect();

        if (gesture.State == GestureRecognitionState.Started)
        {
            // A new pan ends the glide of the last one.
            StopCoroutine("CameraMomentum");
            momentumDelta = Vector2.zero;
            if (mCameraState == CameraState.Default)
            {
                mCameraState = CameraState.Panning;
            }
        }
        else if (gesture.State == GestureRecognitionState.InProgress)
        {
            if (mCameraState == CameraState.Panning)
            {
                Pan(gesture.Position, gesture.DeltaMove);
            }
        }
        else
        {
            EndPanning(gesture.Position, gesture.StartPosition);
        }
    }

    /// <summary>
    /// Every state other than Started and InProgress is treated as the end of the pinch.
    /// </summary>
    void HandlePinchGesture(PinchGesture gesture)
    {
        if (gesture.State == GestureRecognitionState.Started)
        {
            FingerGestures_OnPinchBegin(gesture.Fingers[0].Position, gesture.Fingers[1].Position);
        }
        else if (gesture.State == GestureRecognitionState.InProgress)
        {
            FingerGestures_OnPinchMove(gesture.Fingers[0].Position, gesture.Fingers[1].Position, gesture.Delta);
        }
        else
        {
            FingerGestures_OnPinchEnd(gesture.Fingers[0].Position, gesture.Fingers[1].Position);
        }
    }

    void HandleTwistGesture(TwistGesture gesture)
    {
        if (gesture.State == GestureRecognitionState.Started)
        {
            FingerGestures_OnRotationBegin(gesture.Fingers[0].Position, gesture.Fingers[1].Position);
        }
        else if (gesture.State == GestureRecognitionState.InProgress)
        {
            FingerGestures_OnRotationMove(gesture.Fingers[0].Position, gesture.Fingers[1].Position, gesture.DeltaRotation);
        }
        else
        {
            FingerGestures_OnRotationEnd(gesture.Fingers[0].Position, gesture.Fingers[1].Position, gesture.TotalRotation);
        }
    }

    /// <summary>
    /// A tap with exactly two fingers goes to TwoFingerTap_OnTwoFingerTap; any other count is a
    /// normal tap.
    /// </summary>
    void HandleTapGesture(TapGesture gesture)
    {
        if (gesture.Fingers.Count == 2)
        {
            TwoFingerTap_OnTwoFingerTap(gesture.Position);
        }
        else
        {
            TapGesture_OnTap(gesture.Position);
        }
    }

    /// <summary>
    /// Outside the HUD and with no camera gesture, a double tap first tries a ranged-attack action
    /// at the touch point and falls back to a double-click MainClick when ActionClick returns
    /// false.
    /// </summary>
    void HandleDoubleTapGesture(TapGesture gesture)
    {
        if (IsInHud(gesture.Position)) return;

        switch(mCameraState)
        {
            case CameraState.Default:
                if (!ActionClick(ActionModifier.RangedAttack, new Vector3(gesture.Position.x, gesture.Position.y, 0.0f)))
                {
                    MainClick(new Vector3(gesture.Position.x, gesture.Position.y, 0.0f), ActionModifier.DoubleClick);
                }
                break;
        }
    }

    /// <summary>
    /// A long press only cancels spawning; in any other state it does nothing.
    /// </summary>
    void HandleLongPressGesture(Gesture gesture)
    {
        switch(mState)
        {
            case RtsState.Spawning:
                OnCancelSpawn();
                break;
        }
    }

    /// <summary>
    /// SmoothDampAngle eases the pivot yaw toward -TargetRotation over about 0.2 s and takes the
    /// short way round; with TargetRotation 350 the goal -350 is the same heading as 10 degrees.
    /// </summary>
    void LateUpdate()
    {
        // Rotate camera to match the player view
        float yAngle = Mathf.SmoothDampAngle(cameraPivot.eulerAngles.y, -TargetRotation, ref rotationVelocity, 0.2f);
        cameraPivot.eulerAngles = new Vector3(cameraPivot.eulerAngles.x, yAngle, cameraPivot.eulerAngles.z);
    }

    void OnDisable()
    {
        tapRecognizer.OnGesture -= HandleTapGesture;
        doubleTapRecognizer.OnGesture -= HandleDoubleTapGesture;
        dragRecognizer.OnGesture -= HandleDragGesture;
        longPressRecognizer.OnGesture -= HandleLongPressGesture;
        
        bool camLocked = _isCameraLocked;

        LockCameraControls(true);

        // Overwrites the true just set by LockCameraControls, so the flag no longer matches the
        // attached handlers until OnEnable runs.
        _isCameraLocked = camLocked;
    }

    /// <summary>
    /// Acts only when the value changes, so repeating the same call never adds a second
    /// subscription or removes one twice.
    /// </summary>
    public override void LockCameraControls(bool lockCamera)
    {
        Debug.LogWarning("lockCamera="+lockCamera);
        if (lockCamera != _isCameraLocked)
        {
            if (lockCamera)
            {
                twoFingerDragRecognizer.OnGesture -= HandleTwoFingerDragGesture;
                pinchRecognizer.OnGesture -= HandlePinchGesture;
                twistRecognizer.OnGesture -= HandleTwistGesture;
            }
            else
            {
                twoFingerDragRecognizer.OnGesture += HandleTwoFingerDragGesture;
                pinchRecognizer.OnGesture += HandlePinchGesture;
                twistRecognizer.OnGesture += HandleTwistGesture;
            }
            _isCameraLocked = lockCamera;
        }
    }

    /// <summary>
    /// Starts the box at zero size at the drag's start point, with y flipped like the end point.
    /// </summary>
    void StartSelecting(Vector2 position)
    {
        mState = RtsState.Selecting;
        mStartSelect = new Vector2(position.x, Screen.height - position.y);
        mEndSelect = mStartSelect;
    }

    #region Camera Code

    /// <summary>
    /// The finger delta is scaled from screen size to a 1024x768 reference, so on a 2048x1536
    /// screen a 100-pixel move becomes 50. dragSpeed runs in a straight line from dragSpeedMax at
    /// maxAltitude to dragSpeedMin at minAltitude, so halfway up it is 0.425. The pivot moves
    /// opposite to the finger along its own axes, is clamped by ConstrainCameraXZ, and the delta is
    /// kept for the glide.
    /// </summary>
    void Pan( Vector2 fingerPos, Vector2 delta )
    {
        Vector2 normalDelta = new Vector2(delta.x / Screen.width, delta.y / Screen.height);
        delta = new Vector2(normalDelta.x * 1024f, normalDelta.y * 768f);

        dragSpeed = dragSpeedMax + (mCamera.transform.position.y - maxAltitude) * (dragSpeedMin - dragSpeedMax) / (minAltitude - maxAltitude);

        Vector3 target = new Vector3(-delta.x, 0, -delta.y);
        transform.Translate(target * dragSpeed * Time.deltaTime);
        transform.position = ConstrainCameraXZ(transform.position);
        
        momentumDelta = delta;

        OnCameraPan(target);
    }

    /// <summary>
    /// Releases Panning and starts the glide from the last pan delta.
    /// </summary>
    void EndPanning( Vector2 fingerPos, Vector2 endPos )
    {
        if (mCameraState == CameraState.Panning)
        {
            mCameraState = CameraState.Default;
        }

        StartCoroutine("CameraMomentum");
    }

    /// <summary>
    /// Each step of about 0.02 s moves by the last delta and then shrinks it by momentumMultiplier
    /// * deltaTime. With 2.5 and 0.02 that is 5% per step. The glide stops after momentumDuration
    /// seconds or once both axes are below momentumCutoff.
    /// </summary>
    IEnumerator CameraMomentum()
    {
        float momentumStartTime = Time.time;

        // Loops until momentumDelta is zero; the StopCoroutine by name in the pan handler can stop
        // it because it was started by name.
        while (momentumDelta != Vector2.zero)
        {
            Vector3 target = new Vector3(-momentumDelta.x, 0, -momentumDelta.y);
            transform.Translate(target * dragSpeed * Time.deltaTime);
            transform.position = ConstrainCameraXZ(transform.position);

            yield return new WaitForSeconds(0.02f);

            momentumDelta -= momentumDelta * momentumMultiplier * Time.deltaTime;

            if (momentumStartTime + momentumDuration < Time.time) momentumDelta = Vector2.zero;
            if (Mathf.Abs(momentumDelta.x) < momentumCutoff && Mathf.Abs(momentumDelta.y) < momentumCutoff) momentumDelta = Vector2.zero;
        }
    }

    void FingerGestures_OnPinchBegin( Vector2 fingerPos1, Vector2 fingerPos2 )
    {
        if (mCameraState == CameraState.Default)
        {
            mCameraState = CameraState.Zooming;
        }
    }

    /// <summary>
    /// TargetAltitude drops by delta * zoomSpeed * deltaTime, so a positive delta lowers the
    /// target, and is clamped to [minAltitude, maxAltitude] before the camera moves.
    /// </summary>
    void FingerGestures_OnPinchMove( Vector2 fingerPos1, Vector2 fingerPos2, float delta )
    {
        if ((mCameraState == CameraState.Zooming || mCameraState == CameraState.Rotating))
        {
            EndSelect();

            TargetAltitude -= delta * zoomSpeed * Time.deltaTime;

            if (TargetAltitude < minAltitude)
            {
                TargetAltitude = minAltitude;
            }
            if (TargetAltitude > maxAltitude)
            {
                TargetAltitude = maxAltitude;
            }

            float diff = TargetAltitude - mCamera.transform.position.y;
            float altitude = mCamera.transform.position.y;

            // For a nonzero delta this test is true only when altitudeInterpolationFactor *
            // deltaTime exceeds 1, a frame over 0.1 s with factor 10, and the camera then snaps to
            // the target. Otherwise it covers that fraction of the gap, about 1/6 at 60 fps; a
            // zero delta always takes this second branch.
            if (Mathf.Abs(delta) < Mathf.Abs(delta) * altitudeInterpolationFactor * Time.deltaTime)
            {
                altitude = TargetAltitude;
            }
            else
            {
                altitude += diff * altitudeInterpolationFactor * Time.deltaTime;
            }

            mCamera.transform.position = new Vector3(mCamera.transform.position.x, altitude, mCamera.transform.position.z);
            // Keeps the camera aimed at the pivot after its height changes.
            mCamera.transform.LookAt(transform);

        }
    }

    void FingerGestures_OnPinchEnd( Vector2 fingerPos1, Vector2 fingerPos2 )
    {
        if ((mCameraState == CameraState.Zooming))
        {
            mCameraState = CameraState.Default;
        }
    }

    void FingerGestures_OnRotationBegin( Vector2 fingerPos1, Vector2 fingerPos2 )
    {
        if (mCameraState == CameraState.Default)
        {
            mCameraState = CameraState.Rotating;
        }
    }

    void FingerGestures_OnRotationMove(Vector2 fingerPos1, Vector2 fingerPos2, float rotationAngleDelta)
    {
        if ((mCameraState == CameraState.Rotating || mCameraState == CameraState.Zooming))
        {
            if (Mathf.Abs( rotationAngleDelta ) > minRotationDelta)
            {
                EndSelect();

                // One wrap keeps TargetRotation in [0, 360) while each step is under 360 degrees;
                // 10 minus a 15-degree twist gives -5, then 355.
                TargetRotation -= rotationAngleDelta;
                if (TargetRotation < 0)
                {
                    TargetRotation += 360;
                }
                else if (TargetRotation >= 360)
                {
                    TargetRotation -= 360;
                }

                OnCameraRotate(rotationAngleDelta);
            }
        }
    }

    void FingerGestures_OnRotationEnd( Vector2 fingerPos1, Vector2 fingerPos2, float totalRotationAngle )
    {
        if ((mCameraState == CameraState.Rotating))
        {
            mCameraState = CameraState.Default;
        }
    }

    /// <summary>
    /// Allows a two-finger drag only when no pinch or twist holds the camera and the two touches
    /// are less than 200 pixels apart; it reads touches[0] and touches[1], so the list needs at
    /// least two.
    /// </summary>
    bool TwoFingerDrag_CanBegin(GestureRecognizer gr, FingerGestures.IFingerList touches)
    {
        float dist = Vector2.Distance(touches[0].Position, touches[1].Position);
        bool res = (
            mCameraState != CameraState.Zooming &&
            mCameraState != CameraState.Rotating &&
            dist < 200f);

        return res;
    }

    #endregion

     /// <summary>
     /// Outside the HUD and with no camera gesture, a tap while spawning spawns at that point and
     /// leaves spawning mode; otherwise an action with selection allowed is tried, with MainClick
     /// as the fallback.
     /// </summary>
     void TapGesture_OnTap(Vector2 fingerPos)
     {
        if (IsInHud(fingerPos)) return;

        switch (mCameraState)
        {
            case CameraState.Default:
                switch(mState)
                {
                    case RtsState.Spawning:
                        OnSpawnZombie(new Vector3(fingerPos.x, fingerPos.y, 0.0f));
                        mState = RtsState.Default;
                        break;
                    default:
                        if (!ActionClick(ActionModifier.AllowSelect, new Vector3(fingerPos.x, fingerPos.y, 0.0f)))
                        {
                            MainClick(new Vector3(fingerPos.x, fingerPos.y, 0.0f), ActionModifier.None);
                        }
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Clears any glide, then, when the tap is on the HUD and a HUD unit was picked, seeks to that
    /// unit's XZ while keeping the pivot's own height.
    /// </summary>
    void TwoFingerTap_OnTwoFingerTap(Vector2 fingerPos)
    {
        momentumDelta = Vector2.zero;

        if (IsInHud(fingerPos) && mLastSelectedHudUnit != null)
        {
            Debug.Log("OnTwoFingerTap: mCurrentUnit = " + mLastSelectedHudUnit);

            var target = new Vector3(mLastSelectedHudUnit.transform.position.x, transform.position.y, mLastSelectedHudUnit.transform.position.z);
            CameraSeekLocation(target);
        }
    }

    /// <summary>
    /// Touch input reports no modifier keys, both here and in OnUpdateInputState.
    /// </summary>
    public override ActionModifier GetModifiers()
    {
        return ActionModifier.None;
    }

    protected override ActionModifier OnUpdateInputState()
    {
        return ActionModifier.None;
    }

    /// <summary>
    /// All seven recognizers are added at run time; the two TapRecognizers and the two
    /// DragRecognizers differ only by the RequiredTaps and RequiredFingerCount set below.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        tapRecognizer = gameObject.AddComponent<TapRecognizer>();
        doubleTapRecognizer = gameObject.AddComponent<TapRecognizer>();
        dragRecognizer = gameObject.AddComponent<DragRecognizer>();
        twoFingerDragRecognizer = gameObject.AddComponent<DragRecognizer>();
        pinchRecognizer = gameObject.AddComponent<PinchRecognizer>();
        twistRecognizer = gameObject.AddComponent<TwistRecognizer>();
        longPressRecognizer = gameObject.AddComponent<LongPressRecognizer>();

        doubleTapRecognizer.RequiredTaps = 2;
        twoFingerDragRecognizer.RequiredFingerCount = 2;

        LockCameraControls(false);
    }

    protected override void Start()
    {
        base.Start();
        cameraPivot = transform;
        // LateUpdate turns the pivot to -TargetRotation, so the target starts at the spawned facing.
        TargetRotation = -cameraPivot.eulerAngles.y;
        // Pan and the pinch zoom use mCamera, so they need a CameraPlayer child with a Camera.
        Transform child = transform.FindChild("CameraPlayer");
        if (child)
        {
            mCamera = child.camera;
        }
        else
        {
            Debug.LogWarning("RtsTouchControls: Start: Could not find CameraPlayer *object*!");
        }
        if (mCamera)
        {
            // Zoom starts from the camera's current height.
            TargetAltitude = mCamera.transform.position.y;
            mCamera.transform.LookAt(transform);
        }
        else
        {
            Debug.LogWarning("RtsTouchControls: Start: Could not find CameraPlayer *component*!");
        }
    }

}
