/*
 * Fades the first FadeEffect on this object or its children to zero alpha over the event's timer
 * length.
 */
using UnityEngine;

public class AnimEvent_FadeToTransparent : MonoBehaviour {
	
	public void DoFade(int timerLength) {
		FadeEffect fe = GetComponentInChildren<FadeEffect>();
		if (fe) {
			fe.AlphaFade(0,timerLength);
		} else {
			Debug.LogWarning("AnimEvent_FadeFromBlack: Could not find FadeEffect.");
		}
	}
}
