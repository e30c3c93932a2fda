/*
 * Passes a click on this object to the linked MissionSelectManager's DoBrainSupply, and logs an
 * error at start when that link is empty.
 */
using UnityEngine;

public class BrainSupplyButton_MissionSelect : MonoBehaviour {
	public MissionSelectManager missionSelectManager;

	void Start() {
		if (missionSelectManager == null) {
			Debug.LogError("BrainSupplyButton: Awake: Could not find missionSelectManager!");
		}
	}
	
	void OnClick() {
		missionSelectManager.DoBrainSupply();
	}
}
