using UnityEngine;

public class AnimEvent_EnableOrSwap : MonoBehaviour 
{
	public GameObject originalObjectToDestroy; // We want to destroy the original object
	public GameObject newObjectToEnable; // Show this object because it's set to inactive
	
	/// <summary>
	/// Either field may be unset. The new object is activated before the original is destroyed.
	/// </summary>
	void DoEnableOrSwap() {
		if (newObjectToEnable != null) {
			newObjectToEnable.SetActive(true);
		}
		if (originalObjectToDestroy != null) {
			Destroy(originalObjectToDestroy);	
		}
	}
}
