/*
 * On click, a coroutine eases the camera object toward cubeDestination and turns it to a computed
 * orientation until it is within 0.02 on every axis, then snaps it to the exact pose. mSlerping
 * keeps that loop running and is cleared by the snap. The two rotate coroutines orbit the camera
 * about a point with smoothstep easing, taking their start rotation from this component's own
 * transform.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Quaternion slerp tester.
/// </summary>
public class QuaternionSlerpTester : MonoBehaviour 
{
    public GameObject cubeDestination = null;
    public GameObject cubeViewTarget = null;
    public GameObject camera = null;
    private bool mSlerping = false;
	
	void OnClick () 
	{
        Transform objectTransform = camera.transform;
        // The look direction runs from the destination toward the camera's current position, so
        // the final rotation faces away from the cube.
        Quaternion orientation = Quaternion.LookRotation (camera.transform.position - cubeDestination.transform.position);
        
        mSlerping = true;
        StartCoroutine(ObjectSeekLocationAndOrientation( objectTransform, cubeDestination.transform.position, orientation ));
    }
    
    IEnumerator ObjectSeekLocationAndOrientation( Transform objectTransform, Vector3 location, Quaternion orientation )
    {
        // i climbs from 0 to 1 over duration seconds: rate is 0.5 per second, so at 60 frames per
        // second each frame adds about 0.0083.
        float i = 0.0f;
        float duration = 2.0f;
        float rate = 1.0f/duration;
        
        while (mSlerping && i < 1.0)
        {
            i += Time.deltaTime * rate;
            
            // With factor 0.01, the lerp weight is sin(i·π·0.01), which is at most about 0.031
            // when i is 1. Because each frame lerps from the current position, the object closes
            // only that small fraction of the remaining gap per frame.
            objectTransform.position = Sinerp( objectTransform.position, location, 0.01f, i );
            
            float smoothStep = Mathf.SmoothStep(0.0f, 1.0f, i );
            // The weight grows with i, and SmoothStep gives 1 at i = 1, so the rotation reaches
            // orientation by the end of the time window.
            objectTransform.rotation = Quaternion.Slerp(objectTransform.rotation, orientation, smoothStep);

            // The offset is taken before the yield, so the check after the frame uses the position
            // set in this pass.
            Vector3 deltaToDestination = objectTransform.position - location;
            
            yield return null;
            
            // If i reaches 1 before the position is within 0.02, the loop ends without this snap,
            // leaving the position wherever the easing got to.
            if (Mathf.Abs( deltaToDestination.x ) < 0.02f &&
                Mathf.Abs( deltaToDestination.y ) < 0.02f &&
                Mathf.Abs( deltaToDestination.z ) < 0.02f)
            {
                mSlerping = false;    
                
                objectTransform.position = location;
                objectTransform.rotation = orientation;
            }
        }
    }
    
    /// <summary>
    /// Every axis uses the same weight, sin(progress·π·factor). With factor 1, the weight rises to
    /// 1 at progress 0.5 and falls back to 0 at progress 1.
    /// </summary>
    Vector3 Sinerp ( Vector3 start, Vector3 end, float factor, float progress ) 
    {
        return new Vector3
            (
                Mathf.Lerp(start.x, end.x, Mathf.Sin(progress * Mathf.PI * factor)),
                Mathf.Lerp(start.y, end.y, Mathf.Sin(progress * Mathf.PI * factor)),
                Mathf.Lerp(start.z, end.z, Mathf.Sin(progress * Mathf.PI * factor))
            );
    }

    /// <summary>
    /// The camera orbits point by rotateAmount degrees about axis over rotateTime seconds, while
    /// the start offset and start rotation are read from this component's transform.
    /// </summary>
    IEnumerator RotateObject (Vector3 point, Vector3 axis, float rotateAmount, float rotateTime)
    {
        Quaternion rotation = Quaternion.AngleAxis(rotateAmount, axis);              
        
        Vector3 startPos = this.transform.position - point ;
        Vector3 endPos = rotation * startPos;
        
        Quaternion startRot = this.transform.rotation;
        
        float step = 0.0f;
        float smoothStep = 0.0f;
        float rate = 1.0f / rotateTime;
        
        while( step < 1.0f )
        {
            step += Time.deltaTime * rate;
            
            smoothStep = Mathf.SmoothStep(0.0f, 1.0f, step);
            
            // Slerping the offset vectors keeps the camera on an arc, and the rotation applies the
            // same fraction of the turn on top of startRot.
            camera.transform.position = point + Vector3.Slerp(startPos, endPos, smoothStep );
            camera.transform.rotation = startRot * Quaternion.Slerp (Quaternion.identity, rotation, smoothStep);
            
            yield return null;
        }
        
        // SmoothStep clamps step to 1, so the last pass of the loop already reached the end pose;
        // this block sets it again.
        if (step > 1.0f)
        {
            camera.transform.position = point + endPos;
            camera.transform.rotation = startRot * rotation;
        }
    }

    /// <summary>
    /// Each frame the camera is placed relative to objectTransform's current position, slerping
    /// from (object − location) toward location, and turned from startRot toward
    /// startRot·orientation.
    /// </summary>
    IEnumerator RotateObjectAlternate (Transform objectTransform, Vector3 location, Quaternion orientation, float rotateTime)
    {
        Vector3 startPos = objectTransform.position - location;
        Vector3 endPos = location;
        
        Quaternion startRot = this.transform.rotation;
        
        float step = 0.0f;
        float smoothStep = 0.0f;
        float rate = 1.0f / rotateTime;
        
        while( step < 1.0f )
        {
            step += Time.deltaTime * rate;
            
            smoothStep = Mathf.SmoothStep(0.0f, 1.0f, step);
            
            camera.transform.position = objectTransform.position + Vector3.Slerp(startPos, endPos, smoothStep );
            camera.transform.rotation = startRot * Quaternion.Slerp (Quaternion.identity, orientation, smoothStep);
            
            yield return null;
        }
        
        if (step > 1.0f)
        {
            camera.transform.position = objectTransform.position + endPos;
            camera.transform.rotation = startRot * orientation;
        }
    }    
}
