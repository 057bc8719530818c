// Stand-in for UnityEngine.XR enums and value types (Unity engine XR module): XRNode, XRNodeState, roles, usages, haptic capabilities.
using System;

namespace UnityEngine.XR
{
    /// <summary>
    /// Unity's XRNode also has LeftEye, RightEye, GameController, TrackingReference and
    /// HardwareTracker, and numbers these members differently (CenterEye is 2 there, 0 here), so a
    /// stored or cast integer does not map to the same node.
    /// </summary>
    public enum XRNode { CenterEye, Head, LeftHand, RightHand }

    public enum TrackingSpaceType { Stationary, RoomScale }

    /// <summary>
    /// Unity's InputDeviceRole goes on with GameController, TrackingReference, HardwareTracker and
    /// LegacyController, which this stub lacks.
    /// </summary>
    public enum InputDeviceRole { Unknown, Generic, LeftHanded, RightHanded }

    public struct XRNodeState
    {
        internal Vector3 m_Position;
        internal Quaternion m_Rotation;
        internal bool m_HasPose;

        public XRNode nodeType { get; set; }
        public bool tracked { get; set; }
        public ulong uniqueID { get; set; }

        public bool TryGetPosition(out Vector3 position) { position = m_HasPose ? m_Position : Vector3.zero; return m_HasPose; }
        public bool TryGetRotation(out Quaternion rotation) { rotation = m_HasPose ? m_Rotation : Quaternion.identity; return m_HasPose; }
    }

    /// <summary>
    /// Unity's HapticCapabilities also reports buffer frequency and buffer sizes; this stub has
    /// only these three members.
    /// </summary>
    public struct HapticCapabilities
    {
        public uint numChannels { get; set; }
        public bool supportsImpulse { get; set; }
        public bool supportsBuffer { get; set; }
    }

    // A feature a device reports: a name and the type of its value.
    public struct InputFeatureUsage : IEquatable<InputFeatureUsage>
    {
        public InputFeatureUsage(string name, Type type) { this.name = name; this.type = type; }
        public string name { get; }
        public Type type { get; }

        public InputFeatureUsage<T> As<T>()
        {
            if (type != typeof(T)) throw new ArgumentException("InputFeatureUsage " + name + " is of type " + type + ", not " + typeof(T));
            return new InputFeatureUsage<T>(name);
        }

        public bool Equals(InputFeatureUsage o) => name == o.name && type == o.type;
        public override bool Equals(object o) => o is InputFeatureUsage u && Equals(u);
        public override int GetHashCode() => HashCode.Combine(name, type);
        public override string ToString() => name;
    }

    public struct InputFeatureUsage<T> : IEquatable<InputFeatureUsage<T>>
    {
        public InputFeatureUsage(string usageName) { name = usageName; }
        public string name { get; set; }

        public static explicit operator InputFeatureUsage(InputFeatureUsage<T> u) => new InputFeatureUsage(u.name, typeof(T));
        public bool Equals(InputFeatureUsage<T> o) => name == o.name;
        public override bool Equals(object o) => o is InputFeatureUsage<T> u && Equals(u);
        public override int GetHashCode() => name == null ? 0 : name.GetHashCode();
        public override string ToString() => name;
    }

    /// <summary>
    /// Holds fewer usages than Unity's CommonUsages, which also has battery, user presence, eye,
    /// velocity and acceleration features, among others.
    /// </summary>
    public static class CommonUsages
    {
        public static readonly InputFeatureUsage<bool> isTracked = new InputFeatureUsage<bool>("IsTracked");
        public static readonly InputFeatureUsage<bool> primaryButton = new InputFeatureUsage<bool>("PrimaryButton");
        public static readonly InputFeatureUsage<bool> primaryTouch = new InputFeatureUsage<bool>("PrimaryTouch");
        public static readonly InputFeatureUsage<bool> secondaryButton = new InputFeatureUsage<bool>("SecondaryButton");
        public static readonly InputFeatureUsage<bool> secondaryTouch = new InputFeatureUsage<bool>("SecondaryTouch");
        public static readonly InputFeatureUsage<bool> gripButton = new InputFeatureUsage<bool>("GripButton");
        public static readonly InputFeatureUsage<bool> triggerButton = new InputFeatureUsage<bool>("TriggerButton");
        public static readonly InputFeatureUsage<bool> menuButton = new InputFeatureUsage<bool>("MenuButton");
        public static readonly InputFeatureUsage<bool> primary2DAxisClick = new InputFeatureUsage<bool>("Primary2DAxisClick");
        public static readonly InputFeatureUsage<bool> primary2DAxisTouch = new InputFeatureUsage<bool>("Primary2DAxisTouch");
        public static readonly InputFeatureUsage<float> trigger = new InputFeatureUsage<float>("Trigger");
        public static readonly InputFeatureUsage<float> grip = new InputFeatureUsage<float>("Grip");
        public static readonly InputFeatureUsage<Vector2> primary2DAxis = new InputFeatureUsage<Vector2>("Primary2DAxis");
        public static readonly InputFeatureUsage<Vector2> secondary2DAxis = new InputFeatureUsage<Vector2>("Secondary2DAxis");
        public static readonly InputFeatureUsage<Vector3> devicePosition = new InputFeatureUsage<Vector3>("DevicePosition");
        public static readonly InputFeatureUsage<Quaternion> deviceRotation = new InputFeatureUsage<Quaternion>("DeviceRotation");
        public static readonly InputFeatureUsage<Vector3> centerEyePosition = new InputFeatureUsage<Vector3>("CenterEyePosition");
        public static readonly InputFeatureUsage<Quaternion> centerEyeRotation = new InputFeatureUsage<Quaternion>("CenterEyeRotation");
    }
}
