// Stand-in for the Unity engine (AudioSource, AudioClip, AudioListener): headless, written for this project.
// Nothing is heard: a source only keeps the play time of its clip, in real time (not scaled by Time.timeScale).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>The host makes clips with <c>new AudioClip { name = "shot", length = 0.5f }</c>.</summary>
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public sealed class AudioListener : Behaviour
    {
        static float sVolume = 1f;

        public static float volume
        {
            get { return sVolume; }
            set { sVolume = value; }
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] int m_Priority = 128;
        bool mPlaying, mPaused;
        float mTime;
        readonly List<float> mOneShots = new List<float>();   // seconds left of each one-shot
        WakeWatch mWake;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public int priority { get { return m_Priority; } set { m_Priority = Mathf.Clamp(value, 0, 256); } }

        /// <summary>True while the clip or any one-shot plays (not while paused).</summary>
        public bool isPlaying { get { return !mPaused && (mPlaying || mOneShots.Count > 0); } }

        /// <summary>The play position in the clip, in seconds.</summary>
        public float time
        {
            get { return mTime; }
            set { mTime = m_Clip == null ? 0f : Mathf.Clamp(value, 0f, m_Clip.length); }
        }

        /// <summary>Plays the clip from its start; after Pause it goes on where it was.</summary>
        public void Play()
        {
            mWake.Command(this);
            bool resume = mPaused && mPlaying;
            mPaused = false;
            if (resume || m_Clip == null) return;
            mTime = 0f;
            mPlaying = true;
        }

        /// <summary>Stops the clip and the one-shots and rewinds.</summary>
        public void Stop()
        {
            mWake.Command(this);
            mPlaying = false;
            mPaused = false;
            mTime = 0f;
            mOneShots.Clear();
        }

        public void Pause()
        {
            mWake.Command(this);
            if (mPlaying || mOneShots.Count > 0) mPaused = true;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        /// <summary>Plays the clip alongside, without changing this source's clip.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            float rate = Mathf.Abs(m_Pitch);
            if (rate > 0f) mOneShots.Add(clip.length / rate);
        }

        internal override void EngineUpdate()
        {
            if (mWake.Woken() && m_PlayOnAwake && m_Clip != null) Play();
            if (mPaused) return;
            float dt = Time.sFrameStep, rate = Mathf.Abs(m_Pitch);
            for (int i = mOneShots.Count - 1; i >= 0; i--)
            {
                mOneShots[i] -= dt;
                if (mOneShots[i] <= 1e-5f) mOneShots.RemoveAt(i);
            }
            if (!mPlaying) return;
            if (m_Clip == null)
            {
                mPlaying = false;
                return;
            }
            mTime += dt * rate;
            if (mTime < m_Clip.length - 1e-5f) return;
            if (m_Loop && m_Clip.length > 0f)
            {
                mTime %= m_Clip.length;
                return;
            }
            mPlaying = false;
            mTime = 0f;
        }
    }
}
