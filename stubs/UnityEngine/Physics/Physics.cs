// Stand-in for UnityEngine.Physics (Unity engine): plain queries against collider bounds and the fixed-step simulation.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        sealed class RefEq<T> : IEqualityComparer<T> where T : class
        {
            public bool Equals(T a, T b) { return ReferenceEquals(a, b); }
            public int GetHashCode(T o) { return RuntimeHelpers.GetHashCode(o); }
        }

        struct Pair
        {
            public Collider A, B;
            public bool Trigger;
        }

        sealed class PairEq : IEqualityComparer<Pair>
        {
            public bool Equals(Pair p, Pair q) { return ReferenceEquals(p.A, q.A) && ReferenceEquals(p.B, q.B) && p.Trigger == q.Trigger; }
            public int GetHashCode(Pair p) { return RuntimeHelpers.GetHashCode(p.A) * 31 + RuntimeHelpers.GetHashCode(p.B) + (p.Trigger ? 1 : 0); }
        }

        static readonly Dictionary<Collider, HashSet<Collider>> _ignoredPairs = new Dictionary<Collider, HashSet<Collider>>(new RefEq<Collider>());
        static List<Pair> _contacts = new List<Pair>();

        // Clears the physics statics (for a fresh start of the host or a test).
        public static void ResetState()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            queriesHitTriggers = true;
            _ignoredPairs.Clear();
            _contacts.Clear();
        }

        // ---------- layer / pair ignores ----------

        // Every layer collides with every layer: nothing sets the layer matrix.
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => false;

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ReferenceEquals(collider1, null) || ReferenceEquals(collider2, null)) return;
            SetIgnored(collider1, collider2, ignore);
            SetIgnored(collider2, collider1, ignore);
        }

        static void SetIgnored(Collider a, Collider b, bool ignore)
        {
            HashSet<Collider> set;
            if (!_ignoredPairs.TryGetValue(a, out set))
            {
                if (!ignore) return;
                set = new HashSet<Collider>(new RefEq<Collider>());
                _ignoredPairs[a] = set;
            }
            if (ignore) set.Add(b); else set.Remove(b);
        }

        static bool IsIgnored(Collider a, Collider b)
        {
            HashSet<Collider> set;
            return _ignoredPairs.TryGetValue(a, out set) && set.Contains(b);
        }

        // ---------- candidates ----------
        static List<Collider> Candidates(int layerMask, QueryTriggerInteraction qti)
        {
            bool hitTriggers = qti == QueryTriggerInteraction.Collide || (qti == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.IsLive) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && !hitTriggers) continue;
                list.Add(c);
            }
            return list;
        }

        // Slab test: distance where the ray enters the box; false when it misses or starts inside.
        static bool RayVsBox(Vector3 min, Vector3 max, Vector3 o, Vector3 d, out float tEnter, out Vector3 normal)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            float axisSign = 0f;
            tEnter = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i], di = d[i];
                if (Mathf.Abs(di) < 1e-12f)
                {
                    if (oi < min[i] || oi > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - oi) / di, t2 = (max[i] - oi) / di;
                float s = di > 0f ? -1f : 1f;
                if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; }
                if (t1 > tmin) { tmin = t1; axis = i; axisSign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f) return false;
            tEnter = tmin;
            Vector3 n = Vector3.zero;
            n[axis] = axisSign;
            normal = n;
            return true;
        }

        /// <summary>
        /// Casts against the collider's axis-aligned bounds, not its shape as Unity does, so a
        /// sphere or rotated box is hit where its bounds box is; a sphere cast grows that box by
        /// the radius on every axis, so its corners are hit sooner than a real sphere would hit
        /// them.
        /// </summary>
        internal static bool RayVsCollider(Collider c, Vector3 origin, Vector3 direction, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float len = direction.magnitude;
            if (len < 1e-12f) return false;
            Vector3 d = direction / len;
            Bounds b = c.bounds;
            Vector3 r = Vector3.one * radius;
            float t;
            Vector3 n;
            if (!RayVsBox(b.min - r, b.max + r, origin, d, out t, out n)) return false;
            if (t > maxDistance) return false;
            Vector3 at = origin + d * t;
            hit.point = radius > 0f ? Vector3.Min(Vector3.Max(at - n * radius, b.min), b.max) : at;
            hit.normal = n;
            hit.distance = t;
            hit.collider = c;
            return true;
        }

        static List<RaycastHit> CastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction qti)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Candidates(layerMask, qti))
            {
                RaycastHit h;
                if (RayVsCollider(c, origin, direction, radius, maxDistance, out h)) hits.Add(h);
            }
            hits.Sort((p, q) => p.distance.CompareTo(q.distance));
            return hits;
        }

        static bool CastFirst(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction qti)
        {
            List<RaycastHit> hits = CastAll(origin, radius, direction, maxDistance, layerMask, qti);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        // ---------- Raycast ----------

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return CastFirst(origin, 0f, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return CastFirst(ray.origin, 0f, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        // ---------- SphereCast ----------
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return CastFirst(origin, Mathf.Max(0f, radius), direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        /// <summary>
        /// Hits come sorted by distance, where Unity leaves their order open; a collider the sphere
        /// already overlaps at the start is left out here, while Unity reports it with distance
        /// zero.
        /// </summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return CastAll(origin, Mathf.Max(0f, radius), direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }

        // ---------- Overlaps ----------
        static bool SphereTouches(Bounds b, Vector3 center, float radius)
        {
            Vector3 p = Vector3.Min(Vector3.Max(center, b.min), b.max);
            return (p - center).sqrMagnitude <= radius * radius;
        }

        static bool BoxesTouch(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB)
        {
            return minA.x <= maxB.x && maxA.x >= minB.x && minA.y <= maxB.y && maxA.y >= minB.y && minA.z <= maxB.z && maxA.z >= minB.z;
        }

        /// <summary>
        /// Tests the sphere against each collider's bounds box rather than its shape, as Unity
        /// does, so it can report a collider whose real shape stays clear of the sphere.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Candidates(layerMask, queryTriggerInteraction))
                if (SphereTouches(c.bounds, position, radius)) found.Add(c);
            return found.ToArray();
        }

        /// <summary>
        /// The oriented box is replaced by the axis-aligned box around it and tested against bounds
        /// boxes, so whenever the box is turned off the axes this finds more colliders than Unity's
        /// oriented-box test.
        /// </summary>
        static List<Collider> BoxOverlaps(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask, QueryTriggerInteraction qti)
        {
            Vector3 ext = new Vector3(
                Mathf.Abs((orientation * Vector3.right).x) * halfExtents.x + Mathf.Abs((orientation * Vector3.up).x) * halfExtents.y + Mathf.Abs((orientation * Vector3.forward).x) * halfExtents.z,
                Mathf.Abs((orientation * Vector3.right).y) * halfExtents.x + Mathf.Abs((orientation * Vector3.up).y) * halfExtents.y + Mathf.Abs((orientation * Vector3.forward).y) * halfExtents.z,
                Mathf.Abs((orientation * Vector3.right).z) * halfExtents.x + Mathf.Abs((orientation * Vector3.up).z) * halfExtents.y + Mathf.Abs((orientation * Vector3.forward).z) * halfExtents.z);
            Vector3 min = center - ext, max = center + ext;
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Candidates(layerMask, qti))
            {
                Bounds b = c.bounds;
                if (BoxesTouch(min, max, b.min, b.max)) found.Add(c);
            }
            return found;
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
        {
            return BoxOverlaps(center, halfExtents, Quaternion.identity, AllLayers, QueryTriggerInteraction.UseGlobal).ToArray();
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return BoxOverlaps(center, halfExtents, orientation, layerMask, queryTriggerInteraction).ToArray();
        }

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int mask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> found = BoxOverlaps(center, halfExtents, orientation, mask, queryTriggerInteraction);
            int n = System.Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i];
            return n;
        }

        // ---------- Simulation ----------
        public static void Simulate(float step)
        {
            // Unity runs its own solver here; this stub moves each active body through its own
            // Step, and the only contact response is the push-out and velocity change in KeepOut,
            // with no bounce or friction from physic materials.
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
                if (rb != null && rb.gameObject.activeInHierarchy) rb.Step(step);
            KeepOut();
            UpdateContacts();
        }

        // After the bodies have moved, a non-kinematic body is put back out of every solid collider it went into, along
        // the axis that MakeCollision picks, to touching (a hair inside, so that it stays a contact). It loses its velocity
        // into a collider it was already touching; one it has just hit leaves it this step, so the game reads the speed
        // a body landed with.
        static void KeepOut()
        {
            HashSet<Pair> touching = new HashSet<Pair>(_contacts, new PairEq());
            List<Collider> solid = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.IsLive && !c.isTrigger) solid.Add(c);
            foreach (Collider own in solid)
            {
                Rigidbody rb = own.attachedRigidbody;
                if (rb == null || rb.isKinematic || !rb.detectCollisions) continue;
                foreach (Collider other in solid)
                {
                    Rigidbody otherBody = other.attachedRigidbody;
                    if (ReferenceEquals(otherBody, rb) || (otherBody != null && !otherBody.detectCollisions) || IsIgnored(own, other)) continue;
                    Bounds a = own.bounds, b = other.bounds;
                    if (!BoxesTouch(a.min, a.max, b.min, b.max)) continue;
                    ContactPoint contact = MakeCollision(own, other, true)._contacts[0];
                    Vector3 n = contact.normal;
                    float depth = Vector3.Dot(n, contact.point - (Vector3.Dot(n, Vector3.one) > 0f ? a.min : a.max)) - 1e-4f;
                    if (depth > 0f) rb.transform.position += n * depth;
                    if (touching.Contains(new Pair { A = own, B = other }) || touching.Contains(new Pair { A = other, B = own }))
                        rb.velocity -= n * Mathf.Min(0f, Vector3.Dot(rb.velocity, n));
                }
            }
        }

        static void UpdateContacts()
        {
            List<Collider> live = new List<Collider>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            List<Bounds> bounds = new List<Bounds>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.IsLive) continue;
                live.Add(c);
                Rigidbody rb = c.attachedRigidbody;
                bodies.Add(rb != null && rb.gameObject.activeInHierarchy ? rb : null);
                bounds.Add(c.bounds);
            }

            List<Pair> current = new List<Pair>();
            for (int d = 0; d < live.Count; d++)
            {
                if (bodies[d] == null) continue;
                for (int o = 0; o < live.Count; o++)
                {
                    // Each pair once: a body-body pair from its lower index, a body-static pair from the body.
                    if (o == d || (bodies[o] != null && o < d)) continue;
                    int i = System.Math.Min(d, o), j = System.Math.Max(d, o);
                    Rigidbody bodyA = bodies[i], bodyB = bodies[j];
                    if (ReferenceEquals(bodyA, bodyB)) continue;
                    if ((bodyA != null && !bodyA.detectCollisions) || (bodyB != null && !bodyB.detectCollisions)) continue;
                    Collider a = live[i], b = live[j];
                    if (IsIgnored(a, b)) continue;
                    if (!BoxesTouch(bounds[i].min, bounds[i].max, bounds[j].min, bounds[j].max)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !((bodyA != null && !bodyA.isKinematic) || (bodyB != null && !bodyB.isKinematic))) continue;
                    current.Add(new Pair { A = a, B = b, Trigger = trigger });
                }
            }

            HashSet<Pair> now = new HashSet<Pair>(current, new PairEq());
            HashSet<Pair> before = new HashSet<Pair>(_contacts, new PairEq());
            List<Pair> previous = _contacts;
            _contacts = current;

            foreach (Pair p in previous)
            {
                if (now.Contains(p)) continue;
                // As in Unity, no exit message when a side was destroyed, disabled or deactivated.
                if (!p.A.IsLive || !p.B.IsLive) continue;
                if (p.Trigger) { Send(p.A, "OnTriggerExit", p.B); Send(p.B, "OnTriggerExit", p.A); }
                else { Send(p.A, "OnCollisionExit", MakeCollision(p.A, p.B, false)); Send(p.B, "OnCollisionExit", MakeCollision(p.B, p.A, false)); }
            }
            foreach (Pair p in current)
            {
                bool stay = before.Contains(p);
                if (p.Trigger)
                {
                    string msg = stay ? "OnTriggerStay" : "OnTriggerEnter";
                    Send(p.A, msg, p.B);
                    Send(p.B, msg, p.A);
                }
                else
                {
                    string msg = stay ? "OnCollisionStay" : "OnCollisionEnter";
                    Send(p.A, msg, MakeCollision(p.A, p.B, true));
                    Send(p.B, msg, MakeCollision(p.B, p.A, true));
                }
            }
        }

        static void Send(Collider self, string message, object arg)
        {
            if (self == null) return;
            GameObject go = self.gameObject;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && !ReferenceEquals(rb.gameObject, go))
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        // The collision as seen from 'self': the other collider, and a contact whose normal points from other towards self.
        static Collision MakeCollision(Collider self, Collider other, bool withContact)
        {
            // Gives one contact point from the overlap of the two bounds boxes, with a normal
            // along a world axis, where Unity reports points and normals on the real shapes.
            Collision col = new Collision { collider = other, _contacts = new ContactPoint[0] };
            if (!withContact) return col;
            Bounds a = self.bounds, b = other.bounds;
            Vector3 imin = Vector3.Max(a.min, b.min), imax = Vector3.Min(a.max, b.max);
            int axis = 0;
            float best = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float pen = imax[i] - imin[i];
                if (pen < best) { best = pen; axis = i; }
            }
            float sign = a.center[axis] >= b.center[axis] ? 1f : -1f;
            Vector3 n = Vector3.zero;
            n[axis] = sign;
            Vector3 point = (imin + imax) * 0.5f;
            point[axis] = sign > 0f ? b.max[axis] : b.min[axis];
            col._contacts = new[] { new ContactPoint { point = point, normal = n } };
            return col;
        }
    }
}
