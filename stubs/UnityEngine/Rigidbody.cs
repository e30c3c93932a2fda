// Stand-in for the Unity engine (UnityEngine.Rigidbody, RigidbodyConstraints, Collision): headless, written for this
// project. Non-kinematic bodies fall with gravity and stop where they touch a solid collider (see Physics.cs).
using System;

namespace UnityEngine
{
    public partial class Component
    {
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_Drag;
        [SerializeField] bool m_UseGravity = true;
        [SerializeField] bool m_IsKinematic;
        [SerializeField] RigidbodyConstraints m_Constraints;

        Vector3 mVelocity;
        Vector3 mAngularVelocity;
        internal Vector3 mForce;
        internal bool mSleeping;
        internal float mSlowTime;

        public Vector3 velocity
        {
            get { return mVelocity; }
            set { mVelocity = value; WakeUp(); }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = Mathf.Max(value, 1e-7f); }
        }

        public float drag
        {
            get { return m_Drag; }
            set { m_Drag = Mathf.Max(value, 0f); }
        }

        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; WakeUp(); }
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set
            {
                if (m_IsKinematic == value) return;
                m_IsKinematic = value;
                if (value) { mVelocity = Vector3.zero; mAngularVelocity = Vector3.zero; mForce = Vector3.zero; }
                WakeUp();
            }
        }

        public RigidbodyConstraints constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
        }

        public bool IsSleeping() { return mSleeping; }

        public void WakeUp() { mSleeping = false; mSlowTime = 0f; }

        /// <summary>A force (ForceMode.Force) for the next physics step, from the blast centre through the body,
        /// fading linearly to nothing at the radius (a radius of 0 means no fading).</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            if (m_IsKinematic) return;
            // The force goes through the body's position and never adds spin; Unity applies it at
            // a point on the body, so an off-centre blast can make it rotate.
            Vector3 away = transform.position - explosionPosition;
            float dist = away.magnitude;
            float scale = 1f;
            if (explosionRadius > 0f)
            {
                if (dist > explosionRadius) return;
                scale = 1f - dist / explosionRadius;
            }
            Vector3 dir = dist > 1e-5f ? away / dist : Vector3.up;
            mForce += dir * (explosionForce * scale);
            WakeUp();
        }

        internal void SetVelocityQuiet(Vector3 v) { mVelocity = v; }
    }

    public class Collision
    {
        readonly Collider mCollider;

        internal Collision(Collider other) { mCollider = other; }

        public Collider collider { get { return mCollider; } }
        public Rigidbody rigidbody { get { return mCollider != null ? mCollider.attachedRigidbody : null; } }
        /// <summary>
        /// The collider's transform and object are used even when it has a Rigidbody; Unity returns
        /// the Rigidbody's transform and object in that case.
        /// </summary>
        public Transform transform { get { return mCollider != null ? mCollider.transform : null; } }
        public GameObject gameObject { get { return mCollider != null ? mCollider.gameObject : null; } }
    }
}
