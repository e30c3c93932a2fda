// Stand-in for the Unity engine (UnityEngine.ParticleSystem): headless, written for this project.
// Particles are only counted: each lives startLifetime seconds; emission runs at emissionRate from startDelay for
// duration seconds (or on, with loop). With playOnAwake it plays when its object is created or activated.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        const float SimulateStep = 0.02f;

        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_StartDelay;
        [SerializeField] float m_StartLifetime = 5f;
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] float m_EmissionRate = 10f;
        [SerializeField] bool m_EnableEmission = true;
        bool mPlaying, mPaused;
        float mTime, mToEmit;   // time since Play (start delay included); part of a particle still to emit
        readonly List<float> mParticles = new List<float>();   // seconds left of each particle
        WakeWatch mWake;

        public float duration { get { return m_Duration; } set { m_Duration = Mathf.Max(0.05f, value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public float startDelay { get { return m_StartDelay; } set { m_StartDelay = value; } }
        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public float emissionRate { get { return m_EmissionRate; } set { m_EmissionRate = value; } }

        public bool isPlaying { get { return mPlaying; } }
        public bool isPaused { get { return mPaused; } }

        /// <summary>The playback position within the duration, after the start delay.</summary>
        public float time
        {
            get
            {
                float t = Mathf.Max(0f, mTime - m_StartDelay);
                return m_Loop ? Mathf.Repeat(t, m_Duration) : Mathf.Min(t, m_Duration);
            }
            set { mTime = m_StartDelay + Mathf.Max(0f, value); }
        }

        /// <summary>The systems that withChildren reaches: this one and those on all objects below it.</summary>
        List<ParticleSystem> Systems(bool withChildren)
        {
            List<ParticleSystem> list = new List<ParticleSystem>();
            if (withChildren) Collect(transform, list);
            else list.Add(this);
            return list;
        }

        static void Collect(Transform t, List<ParticleSystem> list)
        {
            list.AddRange(t.gameObject.GetComponents<ParticleSystem>());
            foreach (Transform child in t) Collect(child, list);
        }

        public void Play() { Play(true); }

        /// <summary>Starts from the beginning, or goes on after Pause or Simulate; a playing system is left alone.</summary>
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.PlayOne();
        }

        void PlayOne()
        {
            mWake.Command(this);
            if (mPlaying) return;
            if (!mPaused)
            {
                mTime = 0f;
                mToEmit = 0f;
            }
            mPaused = false;
            mPlaying = true;
        }

        public void Stop() { Stop(true); }

        /// <summary>Stops emitting; the particles already out live on.</summary>
        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.mWake.Command(ps);
                ps.mPlaying = false;
                ps.mPaused = false;
            }
        }

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.mWake.Command(ps);
                if (!ps.mPlaying) continue;
                ps.mPlaying = false;
                ps.mPaused = true;
            }
        }

        public void Clear() { Clear(true); }

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.mParticles.Clear();
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++) mParticles.Add(m_StartLifetime);
        }

        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }

        /// <summary>Fast-forwards t seconds (from the start when restart is set), then leaves the system paused.</summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.mWake.Command(ps);
                if (restart)
                {
                    ps.mParticles.Clear();
                    ps.mTime = 0f;
                    ps.mToEmit = 0f;
                    ps.mPlaying = true;
                }
                else
                {
                    ps.mPlaying = true;
                }
                for (float left = t; left > 0f; left -= SimulateStep) ps.Advance(Mathf.Min(left, SimulateStep));
                if (ps.mPlaying) ps.mPaused = true;
                ps.mPlaying = false;
            }
        }

        public bool IsAlive() { return IsAlive(true); }

        /// <summary>Whether particles are out or more will come.</summary>
        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
                if (ps.mParticles.Count > 0 || ((ps.mPlaying || ps.mPaused) && (ps.m_Loop || ps.mTime < ps.m_StartDelay + ps.m_Duration)))
                    return true;
            return false;
        }

        void Advance(float dt)
        {
            for (int i = mParticles.Count - 1; i >= 0; i--)
            {
                mParticles[i] -= dt;
                if (mParticles[i] <= 1e-5f) mParticles.RemoveAt(i);
            }
            if (!mPlaying) return;
            float start = m_StartDelay, end = m_Loop ? float.PositiveInfinity : m_StartDelay + m_Duration;
            float from = Mathf.Max(mTime, start), to = Mathf.Min(mTime + dt, end);
            mTime += dt;
            if (m_EnableEmission && to > from)
            {
                mToEmit += (to - from) * m_EmissionRate;
                int n = (int)mToEmit;
                mToEmit -= n;
                Emit(n);
            }
            if (mTime >= end - 1e-5f) mPlaying = false;
        }

        internal override void EngineUpdate()
        {
            if (mWake.Woken() && m_PlayOnAwake) PlayOne();
            if (!mPaused) Advance(Time.deltaTime);
        }
    }
}
