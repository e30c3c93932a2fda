/*
 * Drives an RTS camera rig: each frame it pans the rig's transform from keyboard axes and
 * screen-edge mouse positions, yaws it from the "Rotate" axis, and eases the separate mCamera's
 * height toward mTargetAltitude before aiming it at the rig. Pan and altitude limits come from the
 * RtsPCInput on the same GameObject. That component is told about pans and rotations, and can set
 * mTargetAltitude or lock input through LockCameraControls. Start caches the input component and
 * seeds the target from the camera's current height, so zooming begins without a jump.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(RtsPCInput))]
public class RtsPCCamera : MonoBehaviour
{
    public float panSpeed = 16.0f;                     
    public float rotationSpeed = 100.0f;           
    public float zoomSpeed = 80.0f;     
    public float altitudeInterpolationFactor = 10f;
    /// <summary>
    /// Altitude the camera eases toward; clamped each frame to the input component's
    /// minAltitude..maxAltitude and also written directly by RtsPCInput.TargetAltitude.
    /// </summary>
    public float mTargetAltitude;
    public Camera mCamera;

    private RtsPCInput mPcInputComponent;
    /// <summary>
    /// When true, panning, rotation and wheel or button zoom are ignored, though altitude easing
    /// still runs.
    /// </summary>
    private bool mLockInput;

    private void Start()
    {                    
        mTargetAltitude = mCamera.transform.position.y;    
        mPcInputComponent = transform.GetComponent<RtsPCInput>(); 
    }

    void Update()
    {
        PanCamera();
        RotateCamera();
        ZoomCamera();
    }

    public void LockCameraControls(bool lockInput)
    {
        mLockInput = lockInput; 
    }

    void PanCamera()
    {
        if( mLockInput )
        {
            return;
        }

        float mouseX = Input.mousePosition.x;
        float mouseY = Input.mousePosition.y;
        Vector3 moveDir = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        // Edge scrolling: a cursor within 2 pixels of an edge, or up to 5 pixels past it,
        // overrides the keyboard axis on that component; farther outside the screen it is ignored.
        if (mouseX < 2 && mouseX > -5)
        {
            moveDir.x = -1;
        }
        else if (mouseX >= Screen.width - 2 && mouseX < Screen.width + 5)
        {
            moveDir.x = 1;
        }
        if (mouseY < 2 && mouseY > -5)
        {
            moveDir.z = -1;
        }
        else if (mouseY >= Screen.height - 2 && mouseY < Screen.height + 5)
        {
            moveDir.z = 1;
        }
        
        // Normalizing only above length 1 keeps diagonals from being faster, e.g. (1,0,1) has
        // sqrMagnitude 2 and becomes about (0.707,0,0.707), while partial axis values stay as they
        // are.
        if( moveDir.sqrMagnitude > 1.0f )
        {
            moveDir.Normalize();
        }
        
        float mag = 1f;
        if( Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) )
        {
            mag = 2f;
        }

        // The direction is taken in the rig's local space, so panning follows its current yaw;
        // with panSpeed 16, Shift held (mag 2) and a 0.02 s frame the step is 0.64 units.
        Vector3 deltaPos = transform.TransformDirection(moveDir) * panSpeed * mag * Time.deltaTime;
        Vector3 newPos = transform.position + deltaPos;

        // Only x and z are clamped to the input component's bounds; y is left unchanged.
        if (newPos.x < mPcInputComponent.minX)
        {
            newPos.x = mPcInputComponent.minX;
        }

        if (newPos.x > mPcInputComponent.maxX)
        {
            newPos.x = mPcInputComponent.maxX;
        }

        if (newPos.z < mPcInputComponent.minZ)
        {
            newPos.z = mPcInputComponent.minZ;
        }

        if (newPos.z > mPcInputComponent.maxZ)
        {
            newPos.z = mPcInputComponent.maxZ;
        }
        
        // Notifies only when the clamped move exceeds 0.1 units (0.01 squared), so pushing against
        // a boundary sends no pan event.
        if( (transform.position - newPos).sqrMagnitude > 0.01f )
        {
            mPcInputComponent.OnCameraPan( moveDir );
        }

        ////////////////////////////////////////////////////////////////
        // Transform camera
        ////////////////////////////////////////////////////////////////

        transform.position = newPos;
    }  

    void RotateCamera()
    {
        if( mLockInput )
        {
            return;
        }

        float rotation = Input.GetAxis("Rotate");

        if( rotation != 0 )
        {       
            // Yaw is rotationSpeed degrees per second scaled by the axis with its sign inverted,
            // while the input component receives the raw axis value.
            transform.Rotate(Vector3.up * Time.deltaTime * -rotation * rotationSpeed);
            mPcInputComponent.OnCameraRotate( rotation );        
        }       
    } 

    void ZoomCamera()
    {
        // Zoom stays 0 while locked, but the clamping and easing below still run, so an externally
        // set target is still reached.
        float zoom = 0;

        if (!mLockInput)
        {    

            float scroll = Input.GetAxis("Mouse ScrollWheel");

            // Scrolling up lowers the target (negative zoom) and scrolling down raises it.
            if( scroll > 0 ) 
            {
                zoom = -5;
            }
            else if( scroll < 0 )    
            {
                zoom = 5;
            }

            // Checked after the wheel, so a nonzero "Zoom" axis replaces the wheel value for this
            // frame; with zoomSpeed 80 and a 0.02 s frame the wheel moves the target 8 units and
            // the button moves it 0.32.
            float buttonZoom = Input.GetAxis("Zoom");

            if( buttonZoom > 0 ) 
            {
                zoom = 0.2f;
            }
            else if( buttonZoom < 0 )    
            {
                zoom = -0.2f;
            }
        }

        mTargetAltitude += zoom * zoomSpeed * Time.deltaTime;

        if( mTargetAltitude < mPcInputComponent.minAltitude )
        {
            mTargetAltitude = mPcInputComponent.minAltitude;
        }

        if( mTargetAltitude > mPcInputComponent.maxAltitude )
        {
            mTargetAltitude = mPcInputComponent.maxAltitude;
        }

        var distance = mTargetAltitude-mCamera.transform.position.y;

        var newAltitude = mCamera.transform.position.y;
            
        // For a nonzero distance this test reduces to altitudeInterpolationFactor * deltaTime > 1,
        // a step that would overshoot, so the height snaps to the target; otherwise that fraction
        // of the gap is closed each frame, e.g. factor 10 at 0.02 s covers 20% of it.
        if( Mathf.Abs( distance ) < Mathf.Abs( distance ) * altitudeInterpolationFactor * Time.deltaTime )
        {           
            newAltitude = mTargetAltitude;  
        }
        else
        {
            newAltitude += ( distance ) * altitudeInterpolationFactor * Time.deltaTime;
        }

        // Only the height changes; the camera keeps its x and z and is then turned to face the
        // rig.
        mCamera.transform.position = new Vector3( mCamera.transform.position.x,
                                                 newAltitude,                                           
                                     mCamera.transform.position.z);

        // Always look at the center of my scene from any altitude 
        // At a minimum, we'll always be looking at our playspace
        mCamera.transform.LookAt(transform);

    }
}
