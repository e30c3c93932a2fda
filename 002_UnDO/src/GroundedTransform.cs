using UnityEngine;
using UnDO;

/// <summary>
/// While enabled, keeps this transform on the ground straight below its parent (below itself when
/// it has none). ConsumeFleshAbility hangs one under flesh that rides a ragdoll's hips, so a move
/// ordered to the flesh ends on the ground and not at the height of the hips.
/// </summary>
public class GroundedTransform : MonoBehaviour
{
    /// <summary>
    /// The ray starts this far above the parent, so a parent sunk a little into the ground still
    /// finds it.
    /// </summary>
    public float rayLift = 0.5f;

    /// <summary>
    /// Runs after the ragdoll has moved this frame. Where no ground is found the transform stays
    /// where it is.
    /// </summary>
    void LateUpdate()
    {
        Transform above = transform.parent != null ? transform.parent : transform;
        Vector3 origin = above.position + Vector3.up * rayLift;

        RaycastHit hit;
        if (Physics.Raycast(origin, Vector3.down, out hit, Mathf.Infinity, (int)GameUtil.LayerGroundMask))
        {
            transform.position = hit.point;
        }
    }
}
