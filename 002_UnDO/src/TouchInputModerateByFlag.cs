using UnityEngine;

public class TouchInputModerateByFlag : MonoBehaviour 
{
    private bool willProcessTouches = true; // initialized to true, set to false on UI up, true on UI down

	// Initialize touch input filtering
	void Start() 
    {
		// This replaces any global filter already set, so the last component to start wins.
		FingerGestures.GlobalTouchFilter = new FingerGestures.GlobalTouchFilterDelegate( ShouldProcessTouch );
	}

	// Finger gestures will call this method to know if the unprocessed touches should be used to perform some gestures or not
	bool ShouldProcessTouch( int fingerIndex, Vector2 position )
	{
        // Gives the same answer for every finger and position until SetWillProcessTouches changes
        // it.
        return willProcessTouches;
	}

    public void SetWillProcessTouches( bool willProcess )
    {
        willProcessTouches = willProcess;
    }
}
