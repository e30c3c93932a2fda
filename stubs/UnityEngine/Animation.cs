// Stand-in for the Unity engine (legacy Animation, AnimationState, AnimationClip, AnimationEvent, AnimationCurve): headless, written for this project.
// Clips carry no curves: a state only keeps time, fires the clip's events and ends as its wrap mode says.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    /// <summary>
    /// Unity's play-on-awake moment for engine components (not Unity API): the first engine frame after the
    /// component was created, activated or enabled, unless a script already started or stopped it since then.
    /// </summary>
    internal struct WakeWatch
    {
        int mLastFrame;
        bool mSeen, mCommanded;

        static bool IsLive(Component c)
        {
            return !c.mDestroyed && c.gameObject.InScene && c.gameObject.activeInHierarchy && c.IsEnabled;
        }

        bool Gap { get { return !mSeen || mLastFrame < Time.frameCount - 1; } }

        /// <summary>A script played or stopped the component.</summary>
        internal void Command(Component c)
        {
            if (IsLive(c) && Gap) mCommanded = true;
        }

        /// <summary>Called at the start of EngineUpdate: answers whether to play automatically now.</summary>
        internal bool Woken()
        {
            bool auto = Gap && !mCommanded;
            mSeen = true;
            mCommanded = false;
            mLastFrame = Time.frameCount;
            return auto;
        }
    }

    public sealed class AnimationEvent
    {
        public AnimationEvent()
        {
            functionName = "";
            stringParameter = "";
            messageOptions = SendMessageOptions.RequireReceiver;
        }

        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; }
    }

    /// <summary>The host makes clips with <c>new AnimationClip { name = "walk", length = 1.2f }</c>.</summary>
    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();

        /// <summary>
        /// Settable here so that the host can give a clip without curves its length; in Unity,
        /// AnimationClip.length is read-only and comes from the clip's curves.
        /// </summary>
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }

        public AnimationEvent[] events
        {
            get { return mEvents.ToArray(); }
            set
            {
                mEvents.Clear();
                if (value != null) mEvents.AddRange(value);
            }
        }

        public void AddEvent(AnimationEvent evt)
        {
            if (evt != null) mEvents.Add(evt);
        }

        internal List<AnimationEvent> Events { get { return mEvents; } }
    }

    /// <summary>
    /// Unity's AnimationState also has normalizedTime and normalizedSpeed; this stub keeps only
    /// absolute time and speed.
    /// </summary>
    public sealed class AnimationState
    {
        internal AnimationClip mClip;
        internal float mTime, mWeight = 1f, mFadeTarget, mFadeSpeed;
        internal bool mEnabled, mFading, mStopAtZero;
        internal bool mFromStart;   // events at the current time fire on the next advance (a fresh start)
        internal int mVersion;      // changes whenever a script restarts, stops or moves the state

        public string name { get; set; }
        public AnimationClip clip { get { return mClip; } }
        public float length { get { return mClip == null ? 0f : mClip.length; } }
        public float speed { get; set; }
        public WrapMode wrapMode { get; set; }
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }

        internal AnimationState(AnimationClip clip, string name)
        {
            mClip = clip;
            this.name = name;
            speed = 1f;
        }

        public float time
        {
            get { return mTime; }
            set
            {
                mTime = value;
                mFromStart = value == 0f;
                mVersion++;
            }
        }

        public float weight
        {
            get { return mWeight; }
            set { mWeight = value; mFading = false; }
        }

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (value && !mEnabled && mTime == 0f) mFromStart = true;
                mEnabled = value;
                mVersion++;
            }
        }
    }

    /// <summary>
    /// Unity's Animation also has RemoveClip and GetClipCount, which this stub lacks, so a state
    /// that has been added stays until the component is destroyed.
    /// </summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] bool m_PlayAutomatically = true;
        [SerializeField] WrapMode m_WrapMode;
        readonly List<AnimationState> mStates = new List<AnimationState>();
        readonly List<KeyValuePair<AnimationState, PlayMode>> mQueue = new List<KeyValuePair<AnimationState, PlayMode>>();
        WakeWatch mWake;

        const float Epsilon = 1e-5f;   // float frame steps add up a hair short of a clip's end
        static readonly Dictionary<string, MethodInfo> sEventMethods = new Dictionary<string, MethodInfo>();

        public AnimationClip clip
        {
            get { return m_Animation; }
            set { m_Animation = value; }
        }

        public bool playAutomatically
        {
            get { return m_PlayAutomatically; }
            set { m_PlayAutomatically = value; }
        }

        /// <summary>Setting it sets the wrap mode of every state too.</summary>
        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set
            {
                m_WrapMode = value;
                foreach (AnimationState s in mStates) s.wrapMode = value;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in mStates)
                    if (s.name == name) return s;
                return null;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in mStates)
                    if (s.mEnabled) return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.mEnabled;
        }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(mStates).GetEnumerator(); }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
            {
                Debug.LogError("AddClip: the clip is null.");
                return;
            }
            AnimationState s = this[newName];
            if (s != null)
            {
                s.mClip = clip;
                return;
            }
            s = new AnimationState(clip, newName);
            s.wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : m_WrapMode;
            mStates.Add(s);
        }

        void RemoveState(AnimationState s)
        {
            StopState(s);
            mStates.Remove(s);
            mQueue.RemoveAll(q => q.Key == s);
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s == null ? null : s.mClip;
        }

        AnimationState Find(string name, string what)
        {
            AnimationState s = this[name];
            if (s == null)
                Debug.LogWarning("The animation state " + name + " could not be " + what + " because it couldn't be found!\n"
                    + "Please attach an animation clip with the name '" + name + "' or call this function only for existing animations.");
            return s;
        }

        /// <summary>Plays the default clip (added as a state of its own name if the host did not add it).</summary>
        public bool Play() { return Play(PlayMode.StopSameLayer); }

        public bool Play(PlayMode mode)
        {
            if (m_Animation == null) return false;
            if (this[m_Animation.name] == null) AddClip(m_Animation, m_Animation.name);
            return Play(m_Animation.name, mode);
        }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        /// <summary>Stops the others (same layer, or all) and plays the state from its current time: a playing state is not rewound.</summary>
        public bool Play(string animation, PlayMode mode)
        {
            mWake.Command(this);
            AnimationState s = Find(animation, "played");
            if (s == null) return false;
            ClearQueue(s.layer, mode);
            StartState(s, mode);
            return true;
        }

        void StartState(AnimationState s, PlayMode mode)
        {
            foreach (AnimationState other in mStates)
                if (other != s && (mode == PlayMode.StopAll || other.layer == s.layer)) StopState(other);
            Enable(s);
            s.mWeight = 1f;
            s.mFading = false;
        }

        static void Enable(AnimationState s)
        {
            if (s.mEnabled) return;
            if (s.mTime == 0f) s.mFromStart = true;
            s.mEnabled = true;
            s.mVersion++;
        }

        /// <summary>Stopping rewinds the state to its start.</summary>
        static void StopState(AnimationState s)
        {
            s.mEnabled = false;
            s.mFading = false;
            s.mTime = 0f;
            s.mFromStart = false;
            s.mVersion++;
        }

        void ClearQueue(int layer, PlayMode mode)
        {
            mQueue.RemoveAll(q => mode == PlayMode.StopAll || q.Key.layer == layer);
        }

        public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
        public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }

        /// <summary>Fades the state in and the others (same layer, or all) out over fadeLength; they stop when faded out.</summary>
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            mWake.Command(this);
            AnimationState s = Find(animation, "cross-faded");
            if (s == null) return;
            ClearQueue(s.layer, mode);
            foreach (AnimationState other in mStates)
                if (other != s && other.mEnabled && (mode == PlayMode.StopAll || other.layer == s.layer)) FadeTo(other, 0f, fadeLength, true);
            if (!s.mEnabled) s.mWeight = 0f;
            Enable(s);
            FadeTo(s, 1f, fadeLength, false);
        }

        public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
        public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }

        /// <summary>Fades one state's weight towards targetWeight; the other states are left alone.</summary>
        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            mWake.Command(this);
            AnimationState s = Find(animation, "blended");
            if (s == null) return;
            if (!s.mEnabled) s.mWeight = 0f;
            Enable(s);
            FadeTo(s, targetWeight, fadeLength, false);
        }

        static void FadeTo(AnimationState s, float target, float length, bool stopAtZero)
        {
            s.mStopAtZero = stopAtZero;
            if (length <= 0f)
            {
                s.mWeight = target;
                s.mFading = false;
                if (stopAtZero && target <= 0f) StopState(s);
                return;
            }
            s.mFadeTarget = target;
            s.mFadeSpeed = 1f / length;
            s.mFading = true;
        }

        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
        public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }

        /// <summary>CompleteOthers starts the state from its beginning once nothing else plays in its layer (or at all, with StopAll).</summary>
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            mWake.Command(this);
            AnimationState s = Find(animation, "queued");
            if (s == null) return null;
            if (queue == QueueMode.PlayNow || (mQueue.Count == 0 && !Busy(s.layer, mode)))
            {
                StopState(s);
                ClearQueue(s.layer, mode);
                StartState(s, mode);
            }
            else
            {
                mQueue.Add(new KeyValuePair<AnimationState, PlayMode>(s, mode));
            }
            return s;
        }

        bool Busy(int layer, PlayMode mode)
        {
            foreach (AnimationState s in mStates)
                if (s.mEnabled && (mode == PlayMode.StopAll || s.layer == layer)) return true;
            return false;
        }

        public void Stop()
        {
            mWake.Command(this);
            mQueue.Clear();
            foreach (AnimationState s in mStates) StopState(s);
        }

        public void Stop(string name)
        {
            mWake.Command(this);
            AnimationState s = this[name];
            if (s == null) return;
            mQueue.RemoveAll(q => q.Key == s);
            StopState(s);
        }

        public void Rewind()
        {
            foreach (AnimationState s in mStates) s.time = 0f;
        }

        public void Rewind(string name)
        {
            AnimationState s = this[name];
            if (s != null) s.time = 0f;
        }

        /// <summary>Would pose the bones at the current times; there are no curves, so nothing moves.</summary>
        public void Sample() { }

        /// <summary>A clone gets its own states for the same clips, not playing.</summary>
        internal override void CloneFrom(Component source, Dictionary<Object, Object> remap)
        {
            base.CloneFrom(source, remap);
            mStates.Clear();
            foreach (AnimationState s in ((Animation)source).mStates)
            {
                AnimationState copy = new AnimationState(s.mClip, s.name);
                copy.wrapMode = s.wrapMode;
                copy.speed = s.speed;
                copy.layer = s.layer;
                copy.blendMode = s.blendMode;
                mStates.Add(copy);
            }
        }

        // ---- the frame: playAutomatically when woken, then time, events, ends, fades and the queue ----

        internal override void EngineUpdate()
        {
            if (mWake.Woken() && m_PlayAutomatically && m_Animation != null)
            {
                Stop();
                Play();
            }
            float dt = Time.deltaTime;
            foreach (AnimationState s in mStates.ToArray())
            {
                if (s.mEnabled && mStates.Contains(s)) Advance(s, dt);
                if (mDestroyed || !gameObject.activeInHierarchy) return;
            }
            foreach (AnimationState s in mStates.ToArray())
            {
                if (!s.mFading || !s.mEnabled) continue;
                s.mWeight = Mathf.MoveTowards(s.mWeight, s.mFadeTarget, dt * s.mFadeSpeed);
                if (s.mWeight != s.mFadeTarget) continue;
                s.mFading = false;
                if (s.mStopAtZero && s.mFadeTarget <= 0f) StopState(s);
            }
            if (mQueue.Count > 0 && !Busy(mQueue[0].Key.layer, mQueue[0].Value))
            {
                KeyValuePair<AnimationState, PlayMode> next = mQueue[0];
                mQueue.RemoveAt(0);
                StopState(next.Key);
                StartState(next.Key, next.Value);
            }
        }

        void Advance(AnimationState s, float dt)
        {
            float a = s.mTime, b = a + dt * s.speed, length = s.length;
            bool fromStart = s.mFromStart;
            if (a == b && !fromStart) return;
            s.mFromStart = false;
            s.mTime = b;
            WrapMode mode = s.wrapMode == WrapMode.Default ? WrapMode.Once : s.wrapMode;
            int version = s.mVersion;
            if (s.mClip != null && s.mClip.Events.Count > 0)
            {
                foreach (AnimationEvent e in EventsBetween(s.mClip.Events, mode, length, a, b, fromStart))
                {
                    FireEvent(s, e);
                    if (s.mVersion != version || !s.mEnabled || mDestroyed || !gameObject.activeInHierarchy) return;
                }
            }
            if (mode == WrapMode.Once && (b >= a ? b >= length - Epsilon : b <= Epsilon)) StopState(s);
        }

        /// <summary>The events whose times the state passed going from time a to time b, in the order it passed them.</summary>
        static List<AnimationEvent> EventsBetween(List<AnimationEvent> events, WrapMode mode, float length, float a, float b, bool fromStart)
        {
            bool forward = b >= a;
            float lo = Mathf.Min(a, b), hi = Mathf.Max(a, b);
            List<KeyValuePair<float, AnimationEvent>> hits = new List<KeyValuePair<float, AnimationEvent>>();
            // both ends move by Epsilon, so a time that float steps reach a hair early still counts, once
            Func<float, bool> passed = t => forward
                ? (t > lo + Epsilon || (fromStart && t >= lo)) && t <= hi + Epsilon
                : (t < hi - Epsilon || (fromStart && t <= hi)) && t >= lo - Epsilon;
            foreach (AnimationEvent e in events)
            {
                if (mode == WrapMode.Loop && length > 0f)
                {
                    for (long k = (long)Math.Floor((lo - Epsilon) / length), end = Math.Min((long)Math.Floor((hi + Epsilon) / length), k + 1000); k <= end; k++)
                        if (passed(k * length + e.time)) hits.Add(new KeyValuePair<float, AnimationEvent>(k * length + e.time, e));
                }
                else if (mode == WrapMode.PingPong && length > 0f)
                {
                    float period = 2f * length;
                    for (long k = (long)Math.Floor((lo - Epsilon) / period), end = Math.Min((long)Math.Floor((hi + Epsilon) / period), k + 1000); k <= end; k++)
                    {
                        float there = k * period + e.time, back = k * period + period - e.time;
                        if (passed(there)) hits.Add(new KeyValuePair<float, AnimationEvent>(there, e));
                        if (e.time > 0f && e.time < length && passed(back)) hits.Add(new KeyValuePair<float, AnimationEvent>(back, e));
                    }
                }
                else if (e.time <= length + Epsilon && passed(e.time))
                {
                    hits.Add(new KeyValuePair<float, AnimationEvent>(e.time, e));
                }
            }
            // OrderBy is stable: events at the same time keep the clip's order
            return hits.OrderBy(h => forward ? h.Key : -h.Key).Select(h => h.Value).ToList();
        }

        /// <summary>Calls the event's function on every script of this object, like SendMessage; the argument is chosen by the method's parameter type.</summary>
        void FireEvent(AnimationState s, AnimationEvent e)
        {
            bool received = false;
            foreach (Component c in gameObject.mComponents.ToArray())
            {
                if (!(c is MonoBehaviour) || c.mDestroyed) continue;
                MethodInfo m = EventMethod(c.GetType(), e.functionName);
                if (m == null) continue;
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new object[] { EventArgument(ps[0].ParameterType, e) };
                try
                {
                    m.Invoke(c, args);
                }
                catch (TargetInvocationException ex)
                {
                    Debug.LogException(ex.InnerException);
                }
            }
            if (!received && e.messageOptions == SendMessageOptions.RequireReceiver)
                Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + s.name + "' has no receiver! Are you missing a component?");
        }

        static MethodInfo EventMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (sEventMethods.TryGetValue(key, out found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.GetParameters().Length > 1) continue;
                    if (found == null || m.GetParameters().Length == 1) found = m;
                }
            }
            sEventMethods[key] = found;
            return found;
        }

        static object EventArgument(Type type, AnimationEvent e)
        {
            if (type == typeof(string)) return e.stringParameter;
            if (type == typeof(float)) return e.floatParameter;
            if (type == typeof(int)) return e.intParameter;
            if (type.IsEnum) return Enum.ToObject(type, e.intParameter);
            if (type.IsAssignableFrom(typeof(AnimationEvent))) return e;
            if (typeof(Object).IsAssignableFrom(type))
                return type.IsInstanceOfType(e.objectReferenceParameter) && e.objectReferenceParameter ? e.objectReferenceParameter : null;
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }

    public struct Keyframe
    {
        float m_Time, m_Value, m_InTangent, m_OutTangent;

        public Keyframe(float time, float value) { m_Time = time; m_Value = value; m_InTangent = 0f; m_OutTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
    }

    /// <summary>Hermite curve through its keys, clamped before the first and after the last.</summary>
    [Serializable]
    public sealed class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;

        public AnimationCurve() { m_Keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set
            {
                m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(m_Keys, (x, y) => x.time.CompareTo(y.time));
            }
        }

        public int length { get { return m_Keys.Length; } }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        /// <summary>
        /// This stub always clamps outside the first and last key. Unity's curves also have
        /// preWrapMode and postWrapMode, which can loop or ping-pong, and this stub does not keep
        /// them.
        /// </summary>
        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            Keyframe last = m_Keys[m_Keys.Length - 1];
            if (time >= last.time) return last.value;
            int i = 1;
            while (m_Keys[i].time < time) i++;
            Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * dt * k0.outTangent
                + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * dt * k1.inTangent;
        }
    }
}
