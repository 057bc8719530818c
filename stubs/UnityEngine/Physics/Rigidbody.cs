// Stand-in for UnityEngine.Rigidbody and its enums (Unity engine): integrates forces, gravity and velocity into the transform; no collision response.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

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
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public bool detectCollisions { get; set; } = true;
        public Vector3 centerOfMass { get; set; }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        Vector3 _accel, _deltaV, _angAccel, _deltaW;
        bool _hasMovePos, _hasMoveRot, _sleeping;
        Vector3 _movePos;
        Quaternion _moveRot;

        float SafeMass { get { return mass > 0f ? mass : 1f; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            _sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: _accel += force / SafeMass; break;
                case ForceMode.Acceleration: _accel += force; break;
                case ForceMode.Impulse: _deltaV += force / SafeMass; break;
                case ForceMode.VelocityChange: _deltaV += force; break;
            }
        }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            _sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: _angAccel += torque / SafeMass; break;
                case ForceMode.Acceleration: _angAccel += torque; break;
                case ForceMode.Impulse: _deltaW += torque / SafeMass; break;
                case ForceMode.VelocityChange: _deltaW += torque; break;
            }
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 d = position - from;
            float dist = d.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            Vector3 dir = dist > 1e-6f ? d / dist : Vector3.up;
            AddForce(dir * (explosionForce * falloff), mode);
        }

        public void MovePosition(Vector3 p) { _movePos = p; _hasMovePos = true; }
        public void MoveRotation(Quaternion r) { _moveRot = r; _hasMoveRot = true; }

        public void Sleep() { _sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { _sleeping = false; }
        public bool IsSleeping() { return _sleeping; }

        // One fixed step of the plain integrator (called by Physics.Simulate).
        internal void Step(float dt)
        {
            if (_hasMovePos) { transform.position = _movePos; _hasMovePos = false; }
            if (_hasMoveRot) { transform.rotation = _moveRot; _hasMoveRot = false; }
            if (isKinematic || _sleeping)
            {
                _accel = _deltaV = _angAccel = _deltaW = Vector3.zero;
                return;
            }
            Vector3 a = _accel;
            if (useGravity) a += Physics.gravity;
            Vector3 v = velocity + a * dt + _deltaV;
            v *= Mathf.Max(0f, 1f - drag * dt);
            Vector3 w = angularVelocity + _angAccel * dt + _deltaW;
            w *= Mathf.Max(0f, 1f - angularDrag * dt);
            if (w.magnitude > maxAngularVelocity) w = w.normalized * maxAngularVelocity;
            _accel = _deltaV = _angAccel = _deltaW = Vector3.zero;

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
