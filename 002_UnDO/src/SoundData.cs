/*
 * Inspector settings for one sound: clip pool, pitch and volume ranges, priority, gunfire routing.
 */
using UnityEngine;

public class SoundData : MonoBehaviour
{
	public AudioClip[] audioClips;
	public bool isGunfire;
	public float minPitch = 1.0f;
	public float maxPitch = 1.0f;
	public float minVolume = 1.0f;
	public float maxVolume = 1.0f;
	public int priority = 128;
}
