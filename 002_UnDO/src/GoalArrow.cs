/*
 * Hovers this object above the current goal's transform, bobbing up and down and turning with the
 * goal's yaw, but only when the goal reports a position.
 */
using UnityEngine;

public class GoalArrow : MonoBehaviour 
{
    public IGoal currentGoal;

    public float speed = 4;
    public float bounceRadius = 1;
    public float height = 1;

    void Update()
    {       
        // Equals(null) catches destroyed Unity objects, which a plain null check on an interface
        // reference does not.
        if(currentGoal != null && !currentGoal.Equals( null ) && currentGoal.HasPosition )
        {
            Vector3 pos = currentGoal.Transform.position;
            
            Collider collider = currentGoal.Transform.collider;
            if (collider != null)
            {
                pos.y = collider.bounds.max.y;
            }
         
            // The sine offset ranges from 0 to 2 × bounceRadius; with radius 1 and height 1 the
            // arrow sits 1 to 3 units above the collider top.
            float newY = Mathf.Sin(Time.time * speed) * bounceRadius + bounceRadius;
            pos.y += newY + height;
         
            transform.position = pos;
         
            Vector3 rot = currentGoal.Transform.rotation.eulerAngles;
            transform.rotation = Quaternion.Euler(0, rot.y, 0);
        }
    }
}
