using UnityEngine;

/// <summary>
/// The eyeball of the mode menu. Once tracking starts it turns toward the pointer; a higher smooth
/// turns it faster.
/// </summary>
public class EyeballTargeting : MonoBehaviour
{
    public float smooth = 5f;

    private bool mTracking;

    public void StartTracking()
    {
        mTracking = true;
    }

    void Update()
    {
        if (!mTracking || Camera.main == null)
        {
            return;
        }

        // The eye looks at the pointer's ray halfway between the camera and itself, so with the
        // pointer over the eye it looks straight at the viewer.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Vector3 target = ray.GetPoint(Vector3.Distance(ray.origin, transform.position) * 0.5f);

        Quaternion look = Quaternion.LookRotation(target - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, look, Time.deltaTime * smooth);
    }
}
