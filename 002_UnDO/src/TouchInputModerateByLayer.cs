using UnityEngine;

public class TouchInputModerateByLayer : MonoBehaviour 
{
    private Camera inputCamera;
	// Initialize touch input filtering
	void Start() 
    {
		// This replaces any global filter, including one set by TouchInputModerateByFlag.
		FingerGestures.GlobalTouchFilter = new FingerGestures.GlobalTouchFilterDelegate( ShouldProcessTouch );
        // Needs a Camera on this object; every touch is raycast through it.
        inputCamera = transform.camera;
	}

	// Finger gestures will call this method to know if the unprocessed touches should be used to perform some gestures or not
	bool ShouldProcessTouch( int fingerIndex, Vector2 position )
	{
        // A touch whose ray hits anything on this layer is withheld from gestures.
        int layerMask = 1 << 14; // UI layer
        Ray inputRay = inputCamera.ScreenPointToRay( position );
        if (Physics.Raycast( inputRay, Mathf.Infinity, layerMask ))
        {
            return false;
        }
        return true;
	}
}
