/*
 * Plays the named clip on this object's Animation secondsToWait seconds after Start. It does
 * nothing if there is no Animation component.
 */
using UnityEngine;
using System.Collections;

public class PlayAnimAfterTime : MonoBehaviour {
	public string animationName = "default";
	public float secondsToWait = 1f;

	void Start() {
		StartCoroutine(DoAnimDelayed());
	}

	IEnumerator DoAnimDelayed()	{
		yield return new WaitForSeconds(secondsToWait);
		if(animation != null) {
			animation.Play(animationName);
		}
	}

}
