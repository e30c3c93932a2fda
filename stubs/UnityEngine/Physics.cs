// Stand-in for the Unity engine (UnityEngine.Physics): headless, written for this project. Queries test the world-space
// shapes of the enabled colliders on active scene objects; the step (once a frame, after FixedUpdate) moves the
// non-kinematic rigidbodies and sends the trigger and collision messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics
    {
        const int kDefaultRaycastLayers = ~(1 << 2);
        const float kContactOffset = 0.02f;
        const float kSleepVelocity = 0.14f;
        const float kSleepTime = 0.2f;

        static Vector3 sGravity = new Vector3(0f, -9.81f, 0f);

        public static Vector3 gravity
        {
            get { return sGravity; }
            set { sGravity = value; }
        }

        // ---- queries ----

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
        {
            RaycastHit hit;
            return Cast(origin, direction, distance, kDefaultRaycastLayers, out hit);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            RaycastHit hit;
            return Cast(origin, direction, distance, layerMask, out hit);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Cast(origin, direction, distance, layerMask, out hitInfo);
        }

        public static bool Raycast(Ray ray, float distance, int layerMask)
        {
            RaycastHit hit;
            return Cast(ray.origin, ray.direction, distance, layerMask, out hit);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, distance, layerMask, out hitInfo);
        }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray.origin, ray.direction, Mathf.Infinity, kDefaultRaycastLayers); }

        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { return RaycastAll(ray.origin, ray.direction, distance, layerMask); }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f) return hits.ToArray();
            direction = direction.normalized;
            foreach (Collider c in LiveColliders(layerMask))
            {
                RaycastHit h;
                if (RaycastCollider(c, c.WorldShape(), origin, direction, distance, out h)) hits.Add(h);
            }
            return hits.ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end) { return Linecast(start, end, kDefaultRaycastLayers); }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            Vector3 d = end - start;
            return Cast(start, d, d.magnitude, layerMask, out hitInfo);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            Shape sphere = Shape.Round(position, position, radius);
            List<Collider> found = new List<Collider>();
            foreach (Collider c in LiveColliders(layerMask))
                if (Overlap(sphere, c.WorldShape(), 0f)) found.Add(c);
            return found.ToArray();
        }

        static bool Cast(Vector3 origin, Vector3 direction, float distance, int layerMask, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            if (direction.sqrMagnitude < 1e-12f) return false;
            direction = direction.normalized;
            bool found = false;
            foreach (Collider c in LiveColliders(layerMask))
            {
                RaycastHit h;
                if (!RaycastCollider(c, c.WorldShape(), origin, direction, distance, out h)) continue;
                if (!found || h.m_Distance < hitInfo.m_Distance) hitInfo = h;
                found = true;
            }
            return found;
        }

        /// <summary>The enabled colliders of active scene objects whose layer is in the mask.</summary>
        static List<Collider> LiveColliders(int layerMask)
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
                foreach (Component c in go.mComponents)
                {
                    Collider col = c as Collider;
                    if (col != null && !col.mDestroyed && col.enabled) list.Add(col);
                }
            }
            return list;
        }

        /// <summary>A ray from outside the shape (rays that start inside a collider do not hit it, as in PhysX).</summary>
        internal static bool RaycastCollider(Collider c, Shape s, Vector3 origin, Vector3 direction, float distance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if (direction.sqrMagnitude < 1e-12f) return false;
            direction = direction.normalized;
            float t;
            Vector3 n;
            if (!RayShape(s, origin, direction, out t, out n) || t > distance) return false;
            hit.m_Point = origin + direction * t;
            hit.m_Normal = n;
            hit.m_Distance = t;
            hit.m_Collider = c;
            return true;
        }

        // ---- shapes ----

        /// <summary>A world-space collider shape: a swept sphere (segment p0-p1 with a radius; a sphere when p0 == p1)
        /// or an oriented box (centre p0, unit axes, half extents).</summary>
        internal struct Shape
        {
            public bool isBox;
            public Vector3 p0, p1;
            public float radius;
            public Vector3 ax, ay, az, half;

            public static Shape Round(Vector3 a, Vector3 b, float r)
            {
                Shape s = new Shape();
                s.p0 = a; s.p1 = b; s.radius = r;
                return s;
            }

            public static Shape Box(Vector3 center, Vector3 x, Vector3 y, Vector3 z, Vector3 half)
            {
                Shape s = new Shape();
                s.isBox = true; s.p0 = s.p1 = center;
                s.ax = x.normalized; s.ay = y.normalized; s.az = z.normalized; s.half = half;
                return s;
            }

            public Vector3 Axis(int i) { return i == 0 ? ax : (i == 1 ? ay : az); }

            public Vector3 Center { get { return (p0 + p1) * 0.5f; } }

            public Shape Moved(Vector3 d)
            {
                Shape s = this;
                s.p0 += d; s.p1 += d;
                return s;
            }
        }

        internal static Bounds ShapeBounds(Shape s)
        {
            if (s.isBox)
            {
                Vector3 e = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 a = s.Axis(i) * s.half[i];
                    e += new Vector3(Mathf.Abs(a.x), Mathf.Abs(a.y), Mathf.Abs(a.z));
                }
                return new Bounds(s.p0, e * 2f);
            }
            Bounds b = new Bounds(s.p0, Vector3.zero);
            b.Encapsulate(s.p1);
            b.Expand(s.radius * 2f);
            return b;
        }

        static bool RayShape(Shape s, Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            t = 0f;
            n = Vector3.zero;
            if (s.isBox)
            {
                Vector3 rel = o - s.p0;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 axis = s.Axis(i);
                    float e = Vector3.Dot(rel, axis), f = Vector3.Dot(d, axis), h = s.half[i];
                    if (Mathf.Abs(e) > h) inside = false;
                    if (Mathf.Abs(f) < 1e-9f)
                    {
                        if (Mathf.Abs(e) > h) return false;
                        continue;
                    }
                    float enter = f > 0f ? (-h - e) / f : (h - e) / f;
                    float exit = f > 0f ? (h - e) / f : (-h - e) / f;
                    if (enter > tmin) { tmin = enter; n = f > 0f ? -axis : axis; }
                    if (exit < tmax) tmax = exit;
                    if (tmin > tmax) return false;
                }
                if (inside || tmin < 0f) return false;
                t = tmin;
                return true;
            }

            float r = s.radius;
            Vector3 q;
            if (SqrDistPointSegment(o, s.p0, s.p1, out q) <= r * r) return false;
            bool found = false;
            Vector3 u = s.p1 - s.p0;
            float len = u.magnitude;
            if (len > 1e-6f)
            {
                u /= len;
                Vector3 m = o - s.p0;
                Vector3 dp = d - u * Vector3.Dot(d, u), mp = m - u * Vector3.Dot(m, u);
                float a = Vector3.Dot(dp, dp), b = Vector3.Dot(mp, dp), c = Vector3.Dot(mp, mp) - r * r;
                float disc = b * b - a * c;
                if (a > 1e-12f && disc >= 0f)
                {
                    float tc = (-b - Mathf.Sqrt(disc)) / a;
                    float h = Vector3.Dot(m + d * tc, u);
                    if (tc >= 0f && h >= 0f && h <= len)
                    {
                        t = tc;
                        n = (m + d * tc - u * h).normalized;
                        found = true;
                    }
                }
            }
            for (int k = 0; k < 2; k++)
            {
                Vector3 c = k == 0 ? s.p0 : s.p1;
                float ts;
                if (RaySphere(o, d, c, r, out ts) && (!found || ts < t))
                {
                    t = ts;
                    n = (o + d * ts - c).normalized;
                    found = true;
                }
            }
            return found;
        }

        static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            t = 0f;
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r;
            if (cc > 0f && b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            t = -b - Mathf.Sqrt(disc);
            return t >= 0f;
        }

        /// <summary>Whether two shapes overlap, or come within skin of each other.</summary>
        static bool Overlap(Shape a, Shape b, float skin)
        {
            if (!a.isBox && !b.isBox)
            {
                float r = a.radius + b.radius + skin;
                return SqrDistSegmentSegment(a.p0, a.p1, b.p0, b.p1) <= r * r;
            }
            if (a.isBox && b.isBox) return BoxesOverlap(a, b, skin);
            Shape box = a.isBox ? a : b, round = a.isBox ? b : a;
            float rr = round.radius + skin;
            return SqrDistSegmentBox(round.p0, round.p1, box) <= rr * rr;
        }

        static float SqrDistPointSegment(Vector3 p, Vector3 a, Vector3 b, out Vector3 closest)
        {
            Vector3 ab = b - a;
            float l2 = ab.sqrMagnitude;
            float t = l2 > 1e-12f ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / l2) : 0f;
            closest = a + ab * t;
            return (p - closest).sqrMagnitude;
        }

        static float SqrDistSegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
            float s, t;
            const float eps = 1e-12f;
            if (a <= eps && e <= eps) { s = t = 0f; }
            else if (a <= eps) { s = 0f; t = Mathf.Clamp01(f / e); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= eps) { t = 0f; s = Mathf.Clamp01(-c / a); }
                else
                {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom > eps ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            return ((p1 + d1 * s) - (p2 + d2 * t)).sqrMagnitude;
        }

        static Vector3 ClosestPointInBox(Vector3 p, Shape box)
        {
            Vector3 rel = p - box.p0, result = box.p0;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = box.Axis(i);
                result += axis * Mathf.Clamp(Vector3.Dot(rel, axis), -box.half[i], box.half[i]);
            }
            return result;
        }

        /// <summary>The squared distance from a segment to a box; it is convex along the segment, so a ternary
        /// search finds its minimum.</summary>
        static float SqrDistSegmentBox(Vector3 a, Vector3 b, Shape box)
        {
            if ((b - a).sqrMagnitude < 1e-12f) return (a - ClosestPointInBox(a, box)).sqrMagnitude;
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                Vector3 p1 = Vector3.LerpUnclamped(a, b, m1), p2 = Vector3.LerpUnclamped(a, b, m2);
                if ((p1 - ClosestPointInBox(p1, box)).sqrMagnitude < (p2 - ClosestPointInBox(p2, box)).sqrMagnitude) hi = m2;
                else lo = m1;
            }
            Vector3 p = Vector3.LerpUnclamped(a, b, (lo + hi) * 0.5f);
            return (p - ClosestPointInBox(p, box)).sqrMagnitude;
        }

        /// <summary>Separating-axis test of two oriented boxes (the first grown by skin).</summary>
        static bool BoxesOverlap(Shape a, Shape b, float skin)
        {
            Vector3 ha = a.half + new Vector3(skin, skin, skin);
            Vector3 t = b.p0 - a.p0;
            for (int i = 0; i < 15; i++)
            {
                Vector3 axis;
                if (i < 3) axis = a.Axis(i);
                else if (i < 6) axis = b.Axis(i - 3);
                else axis = Vector3.Cross(a.Axis((i - 6) / 3), b.Axis((i - 6) % 3));
                if (axis.sqrMagnitude < 1e-10f) continue;
                float ra = 0f, rb = 0f;
                for (int k = 0; k < 3; k++)
                {
                    ra += ha[k] * Mathf.Abs(Vector3.Dot(a.Axis(k), axis));
                    rb += b.half[k] * Mathf.Abs(Vector3.Dot(b.Axis(k), axis));
                }
                if (Mathf.Abs(Vector3.Dot(t, axis)) > ra + rb + 1e-6f) return false;
            }
            return true;
        }

        static Vector3 ClosestPoint(Shape s, Vector3 p)
        {
            if (s.isBox) return ClosestPointInBox(p, s);
            Vector3 q;
            float d2 = SqrDistPointSegment(p, s.p0, s.p1, out q);
            if (d2 <= s.radius * s.radius) return p;
            return q + (p - q) * (s.radius / Mathf.Sqrt(d2));
        }

        // ---- the step ----

        class Entry
        {
            public Collider col;
            public Rigidbody body;
            public Transform root;
            public Shape shape;
            public Bounds bounds;
            public Vector3 min, max;

            public void Refresh()
            {
                shape = col.WorldShape();
                bounds = ShapeBounds(shape);
                min = bounds.min;
                max = bounds.max;
            }

            public bool Near(Entry o, float gap)
            {
                return min.x <= o.max.x + gap && max.x + gap >= o.min.x && min.y <= o.max.y + gap && max.y + gap >= o.min.y
                    && min.z <= o.max.z + gap && max.z + gap >= o.min.z;
            }
        }

        class Contact
        {
            public Collider a, b;
            public Rigidbody bodyA, bodyB;
            public bool trigger;
            public int step;
        }

        static readonly Dictionary<long, Contact> sContacts = new Dictionary<long, Contact>();
        static int sStep;

        static partial void Simulate()
        {
            float dt = Time.deltaTime;
            // The step advances by the frame's deltaTime once per frame, while Unity steps by
            // Time.fixedDeltaTime as many times as a frame needs.
            if (dt <= 0f) return;
            sStep++;

            List<Collider> colliders = new List<Collider>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.mComponents)
                {
                    if (c.mDestroyed) continue;
                    if (c is Rigidbody) bodies.Add((Rigidbody)c);
                    else if (c is Collider && ((Collider)c).enabled) colliders.Add((Collider)c);
                }
            }
            if (bodies.Count == 0 && sContacts.Count == 0) return;

            List<Entry> entries = new List<Entry>(colliders.Count);
            foreach (Collider col in colliders)
            {
                Entry e = new Entry { col = col, body = bodies.Count > 0 ? col.attachedRigidbody : null, root = col.transform.root };
                e.Refresh();
                entries.Add(e);
            }

            MoveBodies(bodies, entries, dt);
            UpdateContacts(entries);
        }

        // ---- rigidbodies ----

        static int Depth(Transform t)
        {
            int d = 0;
            for (; t.parent != null; t = t.parent) d++;
            return d;
        }

        /// <summary>Integrates the awake non-kinematic bodies (gravity, forces, drag) from where they all stood at the
        /// start of the step; a body stops where its solid colliders would first touch another solid collider.</summary>
        static void MoveBodies(List<Rigidbody> bodies, List<Entry> entries, float dt)
        {
            List<KeyValuePair<Rigidbody, Vector3>> moves = new List<KeyValuePair<Rigidbody, Vector3>>();
            foreach (Rigidbody rb in bodies)
            {
                if (rb.isKinematic || rb.mSleeping)
                {
                    rb.mForce = Vector3.zero;
                    continue;
                }
                Vector3 v = rb.velocity + rb.mForce * (dt / rb.mass);
                rb.mForce = Vector3.zero;
                if (rb.useGravity) v += sGravity * dt;
                v *= Mathf.Clamp01(1f - rb.drag * dt);
                // This step never rotates a body: the rotation constraints are not read and no
                // spin is integrated, unlike Unity.
                RigidbodyConstraints k = rb.constraints;
                if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
                if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
                if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;

                Vector3 move = v * dt;
                if (move.sqrMagnitude > 0f)
                {
                    float f = FreeFraction(rb, entries, move);
                    // A blocked body loses all of its velocity and the body it meets is not
                    // pushed. Unity's contact solver instead lets bodies bounce, slide along
                    // surfaces and push each other.
                    if (f < 1f) v = Vector3.zero;
                    move *= f;
                }
                rb.SetVelocityQuiet(v);
                // A body falls asleep once its speed stays under 0.14 for 0.2 seconds. Unity
                // instead compares mass-normalised kinetic energy against
                // Rigidbody.sleepThreshold.
                if (v.magnitude < kSleepVelocity)
                {
                    rb.mSlowTime += dt;
                    if (rb.mSlowTime >= kSleepTime) { rb.mSleeping = true; rb.SetVelocityQuiet(Vector3.zero); }
                }
                else rb.mSlowTime = 0f;
                if (move.sqrMagnitude > 0f) moves.Add(new KeyValuePair<Rigidbody, Vector3>(rb, rb.transform.position + move));
            }
            if (moves.Count == 0) return;

            // Bodies are simulated in world space: parents are placed first, then each child body is put back at
            // its own new place.
            moves.Sort((x, y) => Depth(x.Key.transform).CompareTo(Depth(y.Key.transform)));
            HashSet<Transform> moved = new HashSet<Transform>();
            foreach (KeyValuePair<Rigidbody, Vector3> m in moves)
            {
                m.Key.transform.position = m.Value;
                moved.Add(m.Key.transform);
            }
            foreach (Entry e in entries)
                for (Transform t = e.col.transform; t != null; t = t.parent)
                    if (moved.Contains(t)) { e.Refresh(); break; }
        }

        /// <summary>The part of the move (0..1) the body can make before a solid collider stops it. A collider it
        /// already overlaps stops it only when the move goes toward that collider.</summary>
        static float FreeFraction(Rigidbody rb, List<Entry> entries, Vector3 move)
        {
            List<Entry> own = new List<Entry>();
            foreach (Entry e in entries)
                if (e.body == rb && !e.col.isTrigger) own.Add(e);
            if (own.Count == 0) return 1f;
            Transform root = rb.transform.root;

            List<Entry> others = new List<Entry>();
            foreach (Entry o in entries)
            {
                // Every collider under the same root is skipped here. In Unity, separate
                // rigidbodies within one hierarchy still collide with each other.
                if (o.body == rb || o.col.isTrigger || o.root == root) continue;
                foreach (Entry e in own)
                {
                    Bounds swept = e.bounds;
                    swept.Encapsulate(ShapeBounds(e.shape.Moved(move)));
                    if (swept.Intersects(o.bounds)) { others.Add(o); break; }
                }
            }
            if (others.Count == 0) return 1f;

            foreach (Entry e in own)
                foreach (Entry o in others)
                    if (Overlap(e.shape, o.shape, 0f) && Vector3.Dot(move, ClosestPoint(o.shape, e.shape.Center) - e.shape.Center) > 0f)
                        return 0f;
            if (!Blocked(own, others, move)) return 1f;
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 10; i++)
            {
                float mid = (lo + hi) * 0.5f;
                if (Blocked(own, others, move * mid)) hi = mid;
                else lo = mid;
            }
            return lo;
        }

        static bool Blocked(List<Entry> own, List<Entry> others, Vector3 move)
        {
            foreach (Entry e in own)
            {
                Shape moved = e.shape.Moved(move);
                foreach (Entry o in others)
                    if (Overlap(moved, o.shape, 0f) && !Overlap(e.shape, o.shape, 0f)) return true;
            }
            return false;
        }

        // ---- trigger and collision messages ----

        static void UpdateContacts(List<Entry> entries)
        {
            // Sweep and prune along x over the bounds grown by the contact offset.
            entries.Sort((x, y) => x.min.x.CompareTo(y.min.x));
            List<Contact> entered = new List<Contact>(), stayed = new List<Contact>(), exited = new List<Contact>();
            for (int i = 0; i < entries.Count; i++)
            {
                Entry a = entries[i];
                float maxX = a.max.x + kContactOffset;
                for (int j = i + 1; j < entries.Count && entries[j].min.x <= maxX; j++)
                {
                    Entry b = entries[j];
                    if (ReferenceEquals(a.body, b.body)) continue;
                    if (!a.Near(b, kContactOffset)) continue;
                    bool trigger = a.col.isTrigger || b.col.isTrigger;
                    float skin = 0f;
                    if (!trigger)
                    {
                        bool dynamicA = a.body != null && !a.body.isKinematic, dynamicB = b.body != null && !b.body.isKinematic;
                        // Solid pairs under the same root never get collision messages here. Unity
                        // still reports collisions between separate rigidbodies in one hierarchy.
                        if ((!dynamicA && !dynamicB) || a.root == b.root) continue;
                        skin = kContactOffset;
                    }
                    if (!a.Near(b, skin) || !Overlap(a.shape, b.shape, skin)) continue;

                    long key = Key(a.col, b.col);
                    Contact c;
                    if (sContacts.TryGetValue(key, out c) && c.trigger == trigger)
                    {
                        stayed.Add(c);
                    }
                    else
                    {
                        if (c != null) exited.Add(c);
                        c = new Contact { a = a.col, b = b.col, bodyA = a.body, bodyB = b.body, trigger = trigger };
                        sContacts[key] = c;
                        entered.Add(c);
                    }
                    c.step = sStep;
                }
            }
            foreach (KeyValuePair<long, Contact> p in new List<KeyValuePair<long, Contact>>(sContacts))
            {
                if (p.Value.step == sStep) continue;
                exited.Add(p.Value);
                sContacts.Remove(p.Key);
            }

            foreach (Contact c in exited) Dispatch(c, "Exit");
            foreach (Contact c in entered) Dispatch(c, "Enter");
            foreach (Contact c in stayed) Dispatch(c, "Stay");
        }

        static long Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            if (x > y) { int t = x; x = y; y = t; }
            return ((long)x << 32) | (uint)y;
        }

        static void Dispatch(Contact c, string phase)
        {
            if (c.trigger)
            {
                Deliver(c.a, c.bodyA, "OnTrigger" + phase, c.b);
                Deliver(c.b, c.bodyB, "OnTrigger" + phase, c.a);
            }
            else
            {
                Deliver(c.a, c.bodyA, "OnCollision" + phase, new Collision(c.b));
                Deliver(c.b, c.bodyB, "OnCollision" + phase, new Collision(c.a));
            }
        }

        /// <summary>To the collider's object and, when the rigidbody sits on another object, to that one too.</summary>
        static void Deliver(Collider self, Rigidbody body, string message, object other)
        {
            GameObject go = self.gameObject;
            Engine.Send(go, message, other);
            if (body != null && body.gameObject != go) Engine.Send(body.gameObject, message, other);
        }
    }
}
