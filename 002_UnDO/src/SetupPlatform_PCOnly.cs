/*
 * Detaches this object from its parent and removes it on iPhone players.
 */
using UnityEngine;

public class SetupPlatform_PCOnly : MonoBehaviour
{
	void Awake()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			transform.parent = null;
			Destroy(gameObject);
		}
	}
}
