// Stand-in for the Unity engine (UnityEngine.NavMeshAgent, NavMesh, NavMeshPath, NavMeshObstacle, NavMeshHit):
// headless, written for this project. There is no baked mesh: every place is walkable, a path is the straight line
// from start to end, and an agent walks it at its speed.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public struct NavMeshHit
    {
        Vector3 m_Position;
        Vector3 m_Normal;
        float m_Distance;
        int m_Mask;
        bool m_Hit;

        internal NavMeshHit(Vector3 position, float distance, bool hit)
        {
            m_Position = position;
            m_Normal = Vector3.up;
            m_Distance = distance;
            m_Mask = 1;
            m_Hit = hit;
        }

        public Vector3 position { get { return m_Position; } set { m_Position = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public int mask { get { return m_Mask; } set { m_Mask = value; } }
        public bool hit { get { return m_Hit; } set { m_Hit = value; } }
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];
        internal NavMeshPathStatus m_Status = NavMeshPathStatus.PathInvalid;

        public NavMeshPath() { }

        public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }

        public NavMeshPathStatus status { get { return m_Status; } }
    }

    public static class NavMesh
    {
        /// <summary>Nav mesh layer names and their indices: Unity's built-in ones; the host may add the scene's own
        /// (e.g. the "door_layer..." layers the doors use).</summary>
        internal static readonly Dictionary<string, int> sLayers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "Not Walkable", 1 }, { "Jump", 2 }
        };

        /// <summary>
        /// The passableMask is ignored and this always returns true with a complete two-corner
        /// path, where Unity returns false when no path can be found.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path)
        {
            path.m_Corners = new Vector3[] { sourcePosition, targetPosition };
            path.m_Status = NavMeshPathStatus.PathComplete;
            return true;
        }

        /// <summary>Nothing on the (unbounded) mesh blocks the way: false, with the hit at the target.</summary>
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int passableMask)
        {
            hit = new NavMeshHit(targetPosition, Vector3.Distance(sourcePosition, targetPosition), false);
            return false;
        }

        public static int GetNavMeshLayerFromName(string layerName)
        {
            int layer;
            return layerName != null && sLayers.TryGetValue(layerName, out layer) ? layer : -1;
        }
    }

    /// <summary>
    /// The radius and carving are only stored: neither NavMesh nor NavMeshAgent reads any obstacle,
    /// so here it never blocks or carves a path as it does in Unity.
    /// </summary>
    public sealed class NavMeshObstacle : Behaviour
    {
        [SerializeField] float m_Radius = 0.5f;
        [SerializeField] bool m_Carve;

        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public bool carving { get { return m_Carve; } set { m_Carve = value; } }
    }

    /// <summary>Walks its path's corners in straight lines at its speed (speeding up by its acceleration, braking
    /// before the end when autoBraking), turns to face where it goes at angularSpeed, and stops within
    /// stoppingDistance of the end.</summary>
    public sealed class NavMeshAgent : Behaviour
    {
        [SerializeField] float m_Speed = 3.5f;
        [SerializeField] float m_Acceleration = 8f;
        [SerializeField] float m_AngularSpeed = 120f;
        [SerializeField] float m_StoppingDistance;
        /// <summary>
        /// The radius, height and avoidancePriority are only stored, and nothing steers agents
        /// around each other, unlike Unity's local avoidance.
        /// </summary>
        [SerializeField] float m_Radius = 0.5f;
        [SerializeField] float m_Height = 2f;
        [SerializeField] bool m_AutoBraking = true;
        [SerializeField] bool m_UpdatePosition = true;
        [SerializeField] bool m_UpdateRotation = true;
        [SerializeField] int m_AvoidancePriority = 50;
        [SerializeField] int m_WalkableMask = -1;

        Vector3[] mCorners;
        int mNext;
        bool mHasPath;
        bool mArrived;
        bool mStopped;
        NavMeshPathStatus mStatus = NavMeshPathStatus.PathComplete;
        Vector3 mDestination;
        Vector3 mVelocity;
        float mCurrentSpeed;
        Vector3 mSimPosition;
        bool mSimValid;

        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public float acceleration { get { return m_Acceleration; } set { m_Acceleration = value; } }
        public float angularSpeed { get { return m_AngularSpeed; } set { m_AngularSpeed = value; } }
        public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        public bool autoBraking { get { return m_AutoBraking; } set { m_AutoBraking = value; } }
        public bool updatePosition { get { return m_UpdatePosition; } set { m_UpdatePosition = value; } }
        public bool updateRotation { get { return m_UpdateRotation; } set { m_UpdateRotation = value; } }
        public int avoidancePriority { get { return m_AvoidancePriority; } set { m_AvoidancePriority = value; } }
        public int walkableMask { get { return m_WalkableMask; } set { m_WalkableMask = value; } }

        public bool hasPath { get { return mHasPath; } }
        /// <summary>
        /// Always false in this stub, since CalculatePath fills the path at once; in Unity it is
        /// true while a requested path is still being computed.
        /// </summary>
        public bool pathPending { get { return false; } }
        public NavMeshPathStatus pathStatus { get { return mStatus; } }
        public Vector3 velocity { get { return mVelocity; } }

        public Vector3 destination
        {
            get { return mDestination; }
            set { SetDestination(value); }
        }

        /// <summary>Along the path when there is one; after arriving, the straight distance left to the destination.</summary>
        public float remainingDistance
        {
            get
            {
                if (mHasPath) return PathLeft(Position());
                return mArrived ? Vector3.Distance(Position(), mDestination) : 0f;
            }
        }

        /// <summary>A copy of the path still to walk, from the agent's position.</summary>
        public NavMeshPath path
        {
            get
            {
                NavMeshPath p = new NavMeshPath();
                if (mHasPath)
                {
                    List<Vector3> corners = new List<Vector3> { Position() };
                    for (int i = mNext; i < mCorners.Length; i++) corners.Add(mCorners[i]);
                    p.m_Corners = corners.ToArray();
                    p.m_Status = mStatus;
                }
                return p;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            NavMeshPath p = new NavMeshPath();
            return CalculatePath(target, p) && SetPath(p);
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            return NavMesh.CalculatePath(Position(), targetPosition, m_WalkableMask, path);
        }

        /// <summary>Takes the path (a one-corner path leaves the agent with no path to walk); it does not resume a
        /// stopped agent.</summary>
        public bool SetPath(NavMeshPath path)
        {
            if (path == null || path.m_Status == NavMeshPathStatus.PathInvalid || path.m_Corners.Length == 0) return false;
            mCorners = (Vector3[])path.m_Corners.Clone();
            mDestination = mCorners[mCorners.Length - 1];
            mStatus = path.m_Status;
            mNext = 1;
            mHasPath = mCorners.Length > 1;
            mArrived = !mHasPath;
            return true;
        }

        public void ResetPath()
        {
            mHasPath = false;
            mArrived = false;
            mCorners = null;
            mStatus = NavMeshPathStatus.PathComplete;
            mDestination = Position();
        }

        public void Stop() { Stop(false); }

        /// <summary>Halts the agent on its path (the path is kept until ResetPath); Resume goes on.</summary>
        public void Stop(bool stopUpdates)
        {
            // The stopUpdates flag is ignored in this stub; in Unity, passing true also stops the
            // agent's position and rotation updates.
            mStopped = true;
            mVelocity = Vector3.zero;
            mCurrentSpeed = 0f;
        }

        public void Resume() { mStopped = false; }

        public void Move(Vector3 offset) { Place(Position() + offset); }

        Vector3 Position()
        {
            if (m_UpdatePosition || !mSimValid)
            {
                mSimPosition = transform.position;
                mSimValid = true;
            }
            return mSimPosition;
        }

        void Place(Vector3 position)
        {
            mSimPosition = position;
            mSimValid = true;
            if (m_UpdatePosition) transform.position = position;
        }

        float PathLeft(Vector3 from)
        {
            float left = 0f;
            for (int i = mNext; i < mCorners.Length; i++)
            {
                left += Vector3.Distance(from, mCorners[i]);
                from = mCorners[i];
            }
            return left;
        }

        void Arrive()
        {
            mHasPath = false;
            mArrived = true;
        }

        internal override void EngineUpdate()
        {
            float dt = Time.deltaTime;
            Vector3 pos = Position();
            mVelocity = Vector3.zero;
            if (!mHasPath || mStopped)
            {
                mCurrentSpeed = 0f;
                return;
            }
            float left = PathLeft(pos) - m_StoppingDistance;
            if (left <= 1e-4f)
            {
                Arrive();
                mCurrentSpeed = 0f;
                return;
            }
            if (dt <= 0f) return;

            float wanted = m_Speed;
            if (m_AutoBraking && m_Acceleration > 0f) wanted = Mathf.Min(wanted, Mathf.Sqrt(2f * m_Acceleration * left));
            mCurrentSpeed = wanted < mCurrentSpeed ? wanted : Mathf.Min(wanted, mCurrentSpeed + m_Acceleration * dt);
            float step = Mathf.Min(mCurrentSpeed * dt, left);

            Vector3 start = pos, heading = Vector3.zero;
            while (step > 0f && mNext < mCorners.Length)
            {
                Vector3 to = mCorners[mNext] - pos;
                float d = to.magnitude;
                if (d > 1e-6f) heading = to;
                if (d <= step)
                {
                    pos = mCorners[mNext];
                    step -= d;
                    if (mNext < mCorners.Length - 1) mNext++;
                    else break;
                }
                else
                {
                    pos += to * (step / d);
                    step = 0f;
                }
            }
            mVelocity = (pos - start) / dt;
            Place(pos);

            heading.y = 0f;
            if (m_UpdateRotation && heading.sqrMagnitude > 1e-10f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(heading), m_AngularSpeed * dt);

            if (PathLeft(pos) - m_StoppingDistance <= 1e-4f) Arrive();
        }
    }
}
