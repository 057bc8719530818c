// Stand-in for UnityEngine.XR XRSettings, XRDevice, InputTracking, InputDevices and InputDevice (Unity engine XR module):
// a headset and wands that report only what the host or a test feeds through XRStandIn.
using System;
using System.Collections.Generic;

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        /// <summary>
        /// Unity's StereoRenderingMode also has SinglePassInstanced and SinglePassMultiview; this
        /// stub offers only these two.
        /// </summary>
        public enum StereoRenderingMode { MultiPass, SinglePass }

        static bool s_Enabled;
        // Unity keeps enabled false while no device is loaded.
        public static bool enabled { get => s_Enabled && XRStandIn.Present; set => s_Enabled = value; }
        public static bool isDeviceActive => enabled && XRStandIn.Present;
        public static string loadedDeviceName => XRStandIn.Present ? XRStandIn.DeviceName : "";
        public static StereoRenderingMode stereoRenderingMode { get; internal set; } = StereoRenderingMode.MultiPass;
        internal static void ResetState() { s_Enabled = false; stereoRenderingMode = StereoRenderingMode.MultiPass; }
    }

    public static class XRDevice
    {
        public static string model => XRStandIn.Present ? XRStandIn.Model : "";
        public static TrackingSpaceType GetTrackingSpaceType() => XRStandIn.Space;
        // Accepted only while a device is active.
        public static bool SetTrackingSpaceType(TrackingSpaceType type)
        {
            if (!XRSettings.isDeviceActive) return false;
            XRStandIn.Space = type;
            return true;
        }
        public static void DisableAutoXRCameraTracking(Camera camera, bool disabled)
        {
            if (camera is null) throw new ArgumentNullException(nameof(camera));
            if (disabled) XRStandIn.s_NoAutoTracking.Add(camera); else XRStandIn.s_NoAutoTracking.Remove(camera);
        }
    }

    public static class InputTracking
    {
        public static bool disablePositionalTracking { get; set; }

        public static Vector3 GetLocalPosition(XRNode node)
            => XRSettings.isDeviceActive && !disablePositionalTracking && XRStandIn.s_Nodes.TryGetValue(node, out var n) ? XRStandIn.ToTracking(n.Position) : Vector3.zero;
        public static Quaternion GetLocalRotation(XRNode node)
            => XRSettings.isDeviceActive && XRStandIn.s_Nodes.TryGetValue(node, out var n) ? XRStandIn.ToTracking(n.Rotation) : Quaternion.identity;

        // Stationary space: the head's current position and heading become the origin. Room scale keeps its floor origin.
        public static void Recenter()
        {
            XRStandIn.s_Recenters.Add(Time.frameCount);
            if (!XRSettings.isDeviceActive || XRStandIn.Space != TrackingSpaceType.Stationary) return;
            if (!XRStandIn.s_Nodes.TryGetValue(XRNode.CenterEye, out var head)) return;
            Vector3 f = head.Rotation * Vector3.forward;
            float yaw = Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg;
            XRStandIn.s_OriginPosition = head.Position;
            XRStandIn.s_OriginRotation = Quaternion.AngleAxis(yaw, Vector3.up);
        }

        public static void GetNodeStates(List<XRNodeState> nodeStates)
        {
            nodeStates.Clear();
            if (!XRSettings.isDeviceActive) return;
            foreach (var kv in XRStandIn.s_Nodes)
            {
                var n = kv.Value;
                nodeStates.Add(new XRNodeState
                {
                    nodeType = kv.Key, tracked = n.Tracked, uniqueID = n.Id, m_HasPose = true,
                    m_Position = disablePositionalTracking ? Vector3.zero : XRStandIn.ToTracking(n.Position),
                    m_Rotation = XRStandIn.ToTracking(n.Rotation),
                });
            }
        }

        public static string GetNodeName(ulong uniqueId)
        {
            foreach (var d in XRStandIn.s_Devices) if (d.Id == uniqueId) return d.Name;
            foreach (var kv in XRStandIn.s_Nodes) if (kv.Value.Id == uniqueId) return kv.Key.ToString();
            return "";
        }
    }

    /// <summary>
    /// Unlike Unity's InputDevices, this stub has no deviceConfigChanged event and no
    /// GetDevicesWithCharacteristics; it offers only the calls below.
    /// </summary>
    public static class InputDevices
    {
        public static event Action<InputDevice> deviceConnected;
        public static event Action<InputDevice> deviceDisconnected;
        internal static void RaiseConnected(InputDevice d) => deviceConnected?.Invoke(d);
        internal static void RaiseDisconnected(InputDevice d) => deviceDisconnected?.Invoke(d);
        internal static void ClearEvents() { deviceConnected = null; deviceDisconnected = null; }

        public static InputDevice GetDeviceAtXRNode(XRNode node)
        {
            if (!XRSettings.isDeviceActive) return default;
            if (node == XRNode.Head) node = XRNode.CenterEye;
            foreach (var d in XRStandIn.s_Devices) if (d.Node == node) return new InputDevice(d.Id);
            return default;
        }
        public static void GetDevices(List<InputDevice> inputDevices)
        {
            inputDevices.Clear();
            if (!XRSettings.isDeviceActive) return;
            foreach (var d in XRStandIn.s_Devices) inputDevices.Add(new InputDevice(d.Id));
        }
        public static void GetDevicesWithRole(InputDeviceRole role, List<InputDevice> inputDevices)
        {
            inputDevices.Clear();
            if (!XRSettings.isDeviceActive) return;
            foreach (var d in XRStandIn.s_Devices) if (d.Role == role) inputDevices.Add(new InputDevice(d.Id));
        }
    }

    // A handle to a connected device; equal handles name the same device.
    public struct InputDevice : IEquatable<InputDevice>
    {
        readonly ulong m_Id;
        internal InputDevice(ulong id) { m_Id = id; }

        XRStandIn.Device Record => m_Id != 0 && XRSettings.isDeviceActive ? XRStandIn.Find(m_Id) : null;

        public bool isValid => Record != null;
        public string name => Record?.Name;
        public InputDeviceRole role => Record?.Role ?? InputDeviceRole.Unknown;

        public bool TryGetFeatureUsages(List<InputFeatureUsage> featureUsages)
        {
            var d = Record;
            if (d == null) return false;
            featureUsages.Clear();
            featureUsages.AddRange(d.Usages);
            return true;
        }

        bool TryGet<T>(InputFeatureUsage<T> usage, out T value)
        {
            value = default;
            var d = Record;
            if (d == null || usage.name == null || !d.Values.TryGetValue(usage.name, out object v) || !(v is T t)) return false;
            value = t;
            if (v is Vector3 p && usage.name.EndsWith("Position", StringComparison.Ordinal)) value = (T)(object)XRStandIn.ToTracking(p);
            else if (v is Quaternion q && usage.name.EndsWith("Rotation", StringComparison.Ordinal)) value = (T)(object)XRStandIn.ToTracking(q);
            return true;
        }
        /// <summary>
        /// Unity also has TryGetFeatureValue overloads for tracking state, hand, bone, eyes and
        /// byte arrays; this stub reads only these six value types.
        /// </summary>
        public bool TryGetFeatureValue(InputFeatureUsage<bool> usage, out bool value) => TryGet(usage, out value);
        public bool TryGetFeatureValue(InputFeatureUsage<uint> usage, out uint value) => TryGet(usage, out value);
        public bool TryGetFeatureValue(InputFeatureUsage<float> usage, out float value) => TryGet(usage, out value);
        public bool TryGetFeatureValue(InputFeatureUsage<Vector2> usage, out Vector2 value) => TryGet(usage, out value);
        public bool TryGetFeatureValue(InputFeatureUsage<Vector3> usage, out Vector3 value) => TryGet(usage, out value);
        public bool TryGetFeatureValue(InputFeatureUsage<Quaternion> usage, out Quaternion value) => TryGet(usage, out value);

        public bool TryGetHapticCapabilities(out HapticCapabilities capabilities)
        {
            var d = Record;
            capabilities = default;
            if (d == null) return false;
            // supportsBuffer is always false here, and impulse support follows the channel count
            // alone, whereas Unity reports both from the device.
            capabilities = new HapticCapabilities { numChannels = d.HapticChannels, supportsImpulse = d.HapticChannels > 0, supportsBuffer = false };
            return true;
        }
        public bool SendHapticImpulse(uint channel, float amplitude, float duration = 1f)
        {
            var d = Record;
            if (d == null || channel >= d.HapticChannels) return false;
            XRStandIn.s_Haptics.Add(new XRStandIn.HapticImpulse
            {
                Node = d.Node,
                Amplitude = Mathf.Clamp01(amplitude), Duration = Math.Max(0f, duration), Frame = Time.frameCount,
            });
            return true;
        }

        public bool Equals(InputDevice o) => m_Id == o.m_Id;
        public override bool Equals(object o) => o is InputDevice d && Equals(d);
        public override int GetHashCode() => m_Id.GetHashCode();
        public override string ToString() => name ?? "<invalid device>";
    }
}
