using System.Collections;
using UnityEngine;

/// <summary>
/// Waits a random time between nextPlayMinTime and nextPlayMaxTime, then plays a random clip with
/// probability chanceToPlay.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundPlayer_Random : MonoBehaviour
{
	public AudioClip[] audioClipArray;
	public float nextPlayMinTime = 5f;
	public float nextPlayMaxTime = 30f;
	public float chanceToPlay = 1f;						// Max value is 1. Lower numbers makes Sound play less often.
	public float minPitch = 0.9f;						// Min and Max of audio pitch
	public float maxPitch = 1.1f;						// ""
	public float minVolume = 0.9f;						// Min and Max of audio volumn
	public float maxVolume = 1.1f;						// ""
	public bool isMaster = false;
	public AudioSource[] servants;

	private void OnEnable()
	{
		StartCoroutine(RandomPlay());
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}
	
	IEnumerator RandomPlay()
	{
		while (true)
		{
			// Pick random wait time before next audio play.
			var randomTime = Random.Range(nextPlayMinTime, nextPlayMaxTime);
			yield return new WaitForSeconds(randomTime);
			
			// A chance of 1 or more always plays. An empty array skips the play but keeps the loop
			// running.
			if (this.chanceToPlay >= Random.value && audioClipArray.Length > 0) 			// if Chance is lucky
			{
				var randomIndex = Random.Range(0, audioClipArray.Length);					// choose random number
				AudioClip randomClip = audioClipArray[randomIndex];							// Check Array for random number
				if (randomClip != null) { SoundPlay(randomClip); }							// If sound exists, play it!
			}
		}
	}
	
	/// <summary>
	/// Servants get the same clip, pitch and volume as this source, and only when isMaster is set.
	/// Nothing plays without a SoundManager.
	/// </summary>
	public void SoundPlay(AudioClip clip)
	{
		// Pick Random pitch and volume
		float selectedPitch = Random.Range(minPitch, maxPitch);
		audio.pitch = selectedPitch;						// Pitch 
		float selectedVolume = Random.Range(minVolume, maxVolume);
		audio.volume = selectedVolume;						// Volume

		if (SoundManager.Instance != null) 
		{
			SoundManager.Instance.PlayAudioClip(clip, audio);

			if (isMaster)
			{
				foreach (AudioSource servant in servants) 
				{
					servant.pitch = selectedPitch;
					servant.volume = selectedVolume;
					SoundManager.Instance.PlayAudioClip(clip, servant);
				}
			}
		}
	}
}
