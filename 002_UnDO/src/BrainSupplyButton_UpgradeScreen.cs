/*
 * Runs the upgrade screen singleton's DoBrainSupply coroutine on click, hosted on this button,
 * after checking at start that the singleton exists.
 */
using UnityEngine;

public class BrainSupplyButton_UpgradeScreen : MonoBehaviour {
	void Start() {
		if (UpgradeScreenManager.Instance == null) {
			Debug.LogError("BrainSupplyButton: Awake: Could not find UpgradeScreenManager!");
		}
	}
	
	void OnClick() {
		StartCoroutine(UpgradeScreenManager.Instance.DoBrainSupply());
	}
	
}
