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
        /// <summary>
        /// Gives the collider's transform; Unity gives the attached Rigidbody's transform when
        /// there is one.
        /// </summary>
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        internal ContactPoint[] _contacts;
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get { return (ContactPoint[])_contacts.Clone(); } }
    }
}
