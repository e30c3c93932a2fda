using UnityEngine;

/// <summary>
/// Destroys its object once the object's AudioSource has stopped playing, but never before
/// minimumLifetime seconds have passed since it was added. SoundManager adds one to each positioned
/// sound it makes.
/// </summary>
public class AudioSourceDestructor : MonoBehaviour
{
    /// <summary>
    /// Covers a source whose clip starts a little after the source is made.
    /// </summary>
    public float minimumLifetime = 0f;

    private AudioSource mAudioSource;
    private float mStartTime;

    void Awake()
    {
        mStartTime = Time.time;
    }

    void Start()
    {
        mAudioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (Time.time - mStartTime < minimumLifetime)
        {
            return;
        }

        if (mAudioSource == null || !mAudioSource.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
