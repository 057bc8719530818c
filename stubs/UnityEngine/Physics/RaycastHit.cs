// Stand-in for UnityEngine.RaycastHit, QueryTriggerInteraction, Collision and ContactPoint (Unity engine): query and contact results.
namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float separation { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        internal ContactPoint[] _contacts;
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public ContactPoint[] contacts { get { return (ContactPoint[])_contacts.Clone(); } }
        public int contactCount { get { return _contacts.Length; } }
        public ContactPoint GetContact(int index) { return _contacts[index]; }
        public int GetContacts(ContactPoint[] buffer)
        {
            int n = System.Math.Min(buffer.Length, _contacts.Length);
            System.Array.Copy(_contacts, buffer, n);
            return n;
        }
    }
}
