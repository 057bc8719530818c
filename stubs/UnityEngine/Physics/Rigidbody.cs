// Stand-in for UnityEngine.Rigidbody and its enums (Unity engine): integrates forces, gravity and velocity into the transform; Physics keeps a non-kinematic body out of solid colliders.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7f;
        public RigidbodyConstraints constraints { get; set; }
        public bool detectCollisions { get; set; } = true;

        Vector3 _accel, _deltaV;

        float SafeMass { get { return mass > 0f ? mass : 1f; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: _accel += force / SafeMass; break;
                case ForceMode.Acceleration: _accel += force; break;
                case ForceMode.Impulse: _deltaV += force / SafeMass; break;
                case ForceMode.VelocityChange: _deltaV += force; break;
            }
        }

        // One fixed step of the plain integrator (called by Physics.Simulate).
        internal void Step(float dt)
        {
            if (isKinematic)
            {
                _accel = _deltaV = Vector3.zero;
                return;
            }
            // This is a plain explicit Euler step, unlike Unity's PhysX solver: angular velocity
            // turns the transform directly, with no inertia tensor or mass, and no contacts are
            // solved within the step.
            Vector3 a = _accel;
            if (useGravity) a += Physics.gravity;
            Vector3 v = velocity + a * dt + _deltaV;
            v *= Mathf.Max(0f, 1f - drag * dt);
            Vector3 w = angularVelocity;
            w *= Mathf.Max(0f, 1f - angularDrag * dt);
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            _accel = _deltaV = Vector3.zero;

            RigidbodyConstraints c = constraints;
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            velocity = v;
            angularVelocity = w;

            if (v != Vector3.zero) transform.position = transform.position + v * dt;
            float speed = w.magnitude;
            if (speed > 0f)
                transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * transform.rotation;
        }
    }
}
