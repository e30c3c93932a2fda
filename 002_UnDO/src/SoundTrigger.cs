/*
 * When a collider with both BaseCharacter and Commandable enters, plays one random clip through
 * this object's AudioSource with a random pitch and volume.
 */
using UnityEngine;

[RequireComponent( typeof( AudioSource ) )]
public class SoundTrigger : MonoBehaviour 
{
	public AudioClip[] audioClipArray;
	public float minPitch = 0.9f;
	public float maxPitch = 1.1f;
	public float minVolume = 0.9f;
	public float maxVolume = 1.1f;
	public bool triggerOnlyOnce;
	private bool finished;
	
	
	void OnTriggerEnter (Collider other)
	{
		if (!finished)
		{
			// if we're not triggered by a human, bail
			BaseCharacter human = other.GetComponent(typeof(BaseCharacter)) as BaseCharacter;
			if (human == null) return;

			// if we ain't got no commandable, bail
			Commandable commandableZombie = other.GetComponent(typeof(Commandable)) as Commandable;
			if (commandableZombie == null) return;
	
			// An empty clip array plays nothing, but a qualifying entry can still set the
			// once-only latch below.
			if (audioClipArray.Length > 0)
			{			
				//audioArrayElement
				int audioArrayIndex = Random.Range(0, audioClipArray.Length);
				AudioClip audioClip = audioClipArray[audioArrayIndex];
				
				//randomize pitch and volume
				float pitch = Random.Range(minPitch, maxPitch);
				audio.pitch = pitch;
				
				float volume = Random.Range(minVolume, maxVolume);
				audio.volume = volume;
				
				SoundManager.Instance.PlayAudioClip(audioClip, audio);
				
			}
			
			// The latch is set only after both component checks pass, so colliders that fail them
			// never use up the single trigger.
			if (triggerOnlyOnce)
			{
				finished = true;
			}
		}
	}
}
