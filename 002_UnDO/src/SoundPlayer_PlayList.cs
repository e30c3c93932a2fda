using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the clips in order, one every loopTime seconds, wrapping to the start. With three clips
/// the order is 0, 1, 2, 0.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundPlayer_PlayList : MonoBehaviour
{
	public bool soundEnabled = false; // Master switch to enable sound playing from this script.
	public AudioClip[] audioClipArray;
	public float loopTime = 5f;							// Time between audio plays.
	public float minPitch = 0.9f;						// Min and Max of audio pitch
	public float maxPitch = 1.1f;						// ""
	public float minVolume = 0.9f;						// Min and Max of audio volumn
	public float maxVolume = 1.1f;						// ""
	
	private int listIndex = 0;

	private void OnEnable()
	{
		StartCoroutine(PlayList());
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}
    
	IEnumerator PlayList()
	{
		// soundEnabled is read on each pass. If it is false when the component is enabled, the
		// coroutine ends and nothing plays until the next enable. An empty array plays nothing but
		// keeps the loop running.
		while (soundEnabled)	// If Sound is enabled, play found items in list
		{
			yield return new WaitForSeconds(this.loopTime);				// Wait time
			if (audioClipArray.Length == 0) { continue; }					// Nothing to play
    		if (listIndex > audioClipArray.Length - 1) { listIndex = 0; }	// Loop to Start of Playlist Array
    		AudioClip clip = audioClipArray[listIndex];
    		// The index advances past a null clip too, so empty slots become silent gaps.
    		listIndex ++;
			if (clip != null)																// and clip is Not null
			{
				SoundPlay(clip);														// Play Sound!
			}
		}
	}
	
	public void SoundPlay(AudioClip clip)
	{
		// Pick Random pitch and volume
		float selectedPitch = Random.Range(minPitch, maxPitch);
		audio.pitch = selectedPitch;						// Pitch 
		float selectedVolume = Random.Range(minVolume, maxVolume);
		audio.volume = selectedVolume;						// Volume
		
		audio.PlayOneShot(clip);							// Play Sound
	}
}
