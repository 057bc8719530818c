// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider (Unity engine): shapes reduced to world-space bounds.
namespace UnityEngine
{
    public class Collider : Component
    {
        bool _enabled = true;
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        // Live in the world: enabled collider on an object active in the hierarchy.
        internal bool IsLive { get { return this != null && _enabled && gameObject.activeInHierarchy; } }

        /// <summary>
        /// This stub computes the box from the transform even when the collider is disabled or its
        /// object is inactive. Unity gives an empty bounding box in those cases.
        /// </summary>
        public Bounds bounds { get { return ComputeBounds(); } }

        protected virtual Bounds ComputeBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        // World-space AABB of a local box (center, size) under this transform.
        protected Bounds LocalBoxToWorld(Vector3 center, Vector3 size)
        {
            Vector3 h = size * 0.5f;
            Vector3 min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            Vector3 max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < 8; i++)
            {
                Vector3 local = new Vector3(
                    center.x + ((i & 1) != 0 ? h.x : -h.x),
                    center.y + ((i & 2) != 0 ? h.y : -h.y),
                    center.z + ((i & 4) != 0 ? h.z : -h.z));
                Vector3 w = transform.TransformPoint(local);
                min = Vector3.Min(min, w);
                max = Vector3.Max(max, w);
            }
            Bounds b = new Bounds();
            b.SetMinMax(min, max);
            return b;
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!IsLive) return false;
            return Physics.RayVsCollider(this, ray.origin, ray.direction, 0f, maxDistance, out hitInfo);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        protected override Bounds ComputeBounds()
        {
            return LocalBoxToWorld(center, size);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        protected override Bounds ComputeBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        // 0 = X, 1 = Y, 2 = Z
        public int direction { get; set; } = 1;

        protected override Bounds ComputeBounds()
        {
            Vector3 s = transform.lossyScale;
            float ax = Mathf.Abs(s.x), ay = Mathf.Abs(s.y), az = Mathf.Abs(s.z);
            float radScale = direction == 0 ? Mathf.Max(ay, az) : direction == 1 ? Mathf.Max(ax, az) : Mathf.Max(ax, ay);
            float axisScale = direction == 0 ? ax : direction == 1 ? ay : az;
            float r = radius * radScale;
            float half = Mathf.Max(0f, height * 0.5f * axisScale - r);
            Vector3 axis = direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward;
            Vector3 c = transform.TransformPoint(center);
            Vector3 dir = transform.TransformDirection(axis) * half;
            Vector3 a = c + dir, b = c - dir;
            Vector3 ext = Vector3.one * r;
            Bounds bb = new Bounds();
            bb.SetMinMax(Vector3.Min(a, b) - ext, Vector3.Max(a, b) + ext);
            return bb;
        }
    }
}
