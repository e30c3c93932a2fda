// Stand-in for the Unity engine (UnityEngine.Collider, SphereCollider, BoxCollider, CapsuleCollider, MeshCollider):
// headless, written for this project. Each collider gives its world-space shape from the transform.
namespace UnityEngine
{
    public partial class Component
    {
        public Collider collider { get { return GetComponent<Collider>(); } }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        internal override bool IsEnabled { get { return m_Enabled; } }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>
        /// This stub builds the box from the shape even when the collider is disabled, unlike
        /// Unity, which gives an empty box for a disabled collider or an inactive object.
        /// </summary>
        public Bounds bounds { get { return Physics.ShapeBounds(WorldShape()); } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            return Physics.RaycastCollider(this, WorldShape(), ray.origin, ray.direction, distance, out hitInfo);
        }

        /// <summary>The collider's shape in world space (a plain Collider is a point).</summary>
        internal virtual Physics.Shape WorldShape() { return Physics.Shape.Round(transform.position, transform.position, 0f); }

        internal static float MaxAbs(float a, float b) { return Mathf.Max(Mathf.Abs(a), Mathf.Abs(b)); }

        /// <summary>A local point in world space (cheaper than TransformPoint; the same unless a parent skews).</summary>
        internal Vector3 WorldPoint(Vector3 local)
        {
            Transform t = transform;
            if (local == Vector3.zero) return t.position;
            return t.position + t.rotation * Vector3.Scale(t.lossyScale, local);
        }

        internal Physics.Shape BoxShape(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            Quaternion rot = t.rotation;
            Vector3 s = t.lossyScale;
            Vector3 half = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
            return Physics.Shape.Box(WorldPoint(center), rot * Vector3.right, rot * Vector3.up, rot * Vector3.forward, half);
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override Physics.Shape WorldShape()
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = WorldPoint(m_Center);
            return Physics.Shape.Round(c, c, m_Radius * MaxAbs(MaxAbs(s.x, s.y), s.z));
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override Physics.Shape WorldShape() { return BoxShape(m_Center, m_Size); }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] float m_Radius = 0.5f;
        [SerializeField] float m_Height = 2f;
        [SerializeField] int m_Direction = 1;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        /// <summary>The axis of the capsule: 0 = x, 1 = y, 2 = z.</summary>
        public int direction { get { return m_Direction; } set { m_Direction = value; } }

        internal override Physics.Shape WorldShape()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            int axis = Mathf.Clamp(m_Direction, 0, 2);
            Vector3 localAxis = axis == 0 ? Vector3.right : (axis == 1 ? Vector3.up : Vector3.forward);
            float radiusScale = axis == 0 ? MaxAbs(s.y, s.z) : (axis == 1 ? MaxAbs(s.x, s.z) : MaxAbs(s.x, s.y));
            float r = m_Radius * radiusScale;
            float halfLine = Mathf.Max(0f, m_Height * Mathf.Abs(s[axis]) * 0.5f - r);
            Vector3 c = WorldPoint(m_Center);
            Vector3 dir = t.rotation * localAxis;
            return Physics.Shape.Round(c - dir * halfLine, c + dir * halfLine, r);
        }
    }

    /// <summary>Without mesh data a mesh collider answers as the box of its mesh's local bounds (center, size).</summary>
    public class MeshCollider : Collider
    {
        [SerializeField] Vector3 m_Center = Vector3.zero;
        [SerializeField] Vector3 m_Size = Vector3.one;

        /// <summary>Not Unity API: the centre of the (absent) mesh's local bounds.</summary>
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        /// <summary>Not Unity API: the size of the (absent) mesh's local bounds.</summary>
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override Physics.Shape WorldShape() { return BoxShape(m_Center, m_Size); }
    }
}
