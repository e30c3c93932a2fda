/*
 * Spawns rattle particles at this object's position and plays a sound through SoundManager.
 * Playback prefers the parent's AudioSource, then this object's own.
 */
using UnityEngine;

public class AnimEvent_ObjectRattle : MonoBehaviour {
	
	public Transform objectRattleParticles;
	public SoundData soundData;

	private PL.Prolog mLogger;
	
	void Awake()
	{
		mLogger = PL.Prolog.AttachLogger(gameObject);
	}
	
	public void DoObjectRattleParticles()
	{
		if (objectRattleParticles != null) {
			Instantiate(objectRattleParticles, transform.position, Quaternion.identity);
		}
		// If soundData is unset or SoundManager is absent, no sound plays and no error is logged.
		if (soundData != null && SoundManager.Instance != null) {
			AudioSource audioSource = null;
			if (transform.parent != null) {
				audioSource = transform.parent.audio;
			}
			if (audioSource == null) {
				audioSource = audio;
			}
			if (audioSource != null) {
				SoundManager.Instance.PlaySound(soundData, audioSource);
			} else {
				mLogger.Error("AnimEvent_ObjectRattle: could not find an audio source!");
			}
		}
	}
}
