/*
 * Keeps this object only on iPhone players, and even there removes any object named shadow_plane.
 */
using UnityEngine;

public class SetupPlatform_TabletOnly : MonoBehaviour
{
	void Awake()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer) {
			transform.parent = null;
			Destroy(gameObject);
		}
        else if (gameObject.name == "shadow_plane")
        {
            Destroy(gameObject);
        }
	}
}
