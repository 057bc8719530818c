// Stand-in feed for the UnityEngine.XR device (no Unity counterpart): the host or a test turns the headset on,
// connects a head and wands, moves them, presses their buttons, and reads back haptic impulses and recentres.
using System;
using System.Collections.Generic;

namespace UnityEngine.XR
{
    public static class XRStandIn
    {
        internal sealed class Node { public Vector3 Position; public Quaternion Rotation = Quaternion.identity; public bool Tracked; public ulong Id; }
        internal sealed class Device
        {
            public ulong Id; public string Name; public InputDeviceRole Role; public XRNode Node; public uint HapticChannels;
            public readonly List<InputFeatureUsage> Usages = new List<InputFeatureUsage>();
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        }
        public struct HapticImpulse
        {
            public XRNode Node; public float Amplitude; public float Duration; public int Frame;
            public override string ToString() => Node + " " + Amplitude + " for " + Duration + " s at frame " + Frame;
        }

        internal static bool Present;
        internal static string DeviceName = "", Model = "";
        internal static TrackingSpaceType Space = TrackingSpaceType.RoomScale;
        internal static Vector3 s_OriginPosition;
        internal static Quaternion s_OriginRotation = Quaternion.identity;
        internal static readonly SortedDictionary<XRNode, Node> s_Nodes = new SortedDictionary<XRNode, Node>();
        internal static readonly List<Device> s_Devices = new List<Device>();
        internal static readonly List<HapticImpulse> s_Haptics = new List<HapticImpulse>();
        internal static readonly List<XRNode> s_HapticStops = new List<XRNode>();
        internal static readonly List<int> s_Recenters = new List<int>();
        internal static readonly HashSet<Camera> s_NoAutoTracking = new HashSet<Camera>(ReferenceEqualityComparer.Instance);
        static ulong s_NextId = 1;

        // ---- read back ----
        public static IReadOnlyList<HapticImpulse> HapticImpulses => s_Haptics;
        // Frame numbers of every InputTracking.Recenter call.
        public static IReadOnlyList<int> Recenters => s_Recenters;
        public static bool IsAutoCameraTrackingDisabled(Camera camera) => s_NoAutoTracking.Contains(camera);
        public static void ClearRecords() { s_Haptics.Clear(); s_HapticStops.Clear(); s_Recenters.Clear(); }

        // ---- feed ----
        // Loads (or unloads) the headset runtime; XRSettings.enabled follows.
        public static void Enable(bool on, string deviceName = "OpenVR", string model = "Vive MV")
        {
            bool was = XRSettings.isDeviceActive;
            Present = on;
            DeviceName = on ? deviceName ?? "" : "";
            Model = on ? model ?? "" : "";
            XRSettings.enabled = on;
            if (was == XRSettings.isDeviceActive) return;
            foreach (var d in s_Devices.ToArray())
                if (on) InputDevices.RaiseConnected(new InputDevice(d.Id)); else InputDevices.RaiseDisconnected(new InputDevice(d.Id));
        }
        public static void SetStereoRenderingMode(XRSettings.StereoRenderingMode mode) => XRSettings.stereoRenderingMode = mode;

        // Pose in the raw room-scale space (floor origin). Head and CenterEye are one node.
        public static void SetNode(XRNode node, Vector3 position, Quaternion rotation, bool tracked = true)
        {
            if (node == XRNode.Head) node = XRNode.CenterEye;
            var n = GetNode(node);
            n.Position = position; n.Rotation = rotation; n.Tracked = tracked;
            if (node == XRNode.CenterEye)
            {
                var h = GetNode(XRNode.Head);
                h.Position = position; h.Rotation = rotation; h.Tracked = tracked;
            }
            var d = DeviceAt(node);
            if (d == null) return;
            Put(d, CommonUsages.isTracked.name, tracked);
            Put(d, CommonUsages.devicePosition.name, position);
            Put(d, CommonUsages.deviceRotation.name, rotation);
            if (node == XRNode.CenterEye)
            {
                Put(d, CommonUsages.centerEyePosition.name, position);
                Put(d, CommonUsages.centerEyeRotation.name, rotation);
            }
        }

        // Connects a device at a node with the given usages (values start at false/0/zero/identity).
        public static InputDevice ConnectDevice(XRNode node, string name, InputDeviceRole role, uint hapticChannels, params InputFeatureUsage[] usages)
        {
            if (node == XRNode.Head) node = XRNode.CenterEye;
            DisconnectDevice(node);
            var n = GetNode(node);
            var d = new Device { Id = n.Id, Name = name, Role = role, Node = node, HapticChannels = hapticChannels };
            foreach (var u in usages) Put(d, u.name, u.type == null ? null : (u.type.IsValueType ? Activator.CreateInstance(u.type) : null), u.type);
            if (d.Values.ContainsKey(CommonUsages.deviceRotation.name)) d.Values[CommonUsages.deviceRotation.name] = Quaternion.identity;
            if (d.Values.ContainsKey(CommonUsages.centerEyeRotation.name)) d.Values[CommonUsages.centerEyeRotation.name] = Quaternion.identity;
            s_Devices.Add(d);
            SetNode(node, n.Position, n.Rotation, n.Tracked);
            var handle = new InputDevice(d.Id);
            if (XRSettings.isDeviceActive) InputDevices.RaiseConnected(handle);
            return handle;
        }
        public static InputDevice ConnectHead(string name = "OpenVR Headset(Vive MV)")
            => ConnectDevice(XRNode.CenterEye, name, InputDeviceRole.Generic, 0,
                U(CommonUsages.isTracked), U(CommonUsages.devicePosition), U(CommonUsages.deviceRotation),
                U(CommonUsages.centerEyePosition), U(CommonUsages.centerEyeRotation));
        // A Vive wand: trigger, grip, menu and trackpad, one haptic channel.
        public static InputDevice ConnectWand(XRNode hand, string name = null)
        {
            bool left = hand == XRNode.LeftHand;
            return ConnectDevice(hand, name ?? "OpenVR Controller(Vive Controller MV) - " + (left ? "Left" : "Right"),
                left ? InputDeviceRole.LeftHanded : InputDeviceRole.RightHanded, 1,
                U(CommonUsages.isTracked), U(CommonUsages.devicePosition), U(CommonUsages.deviceRotation),
                U(CommonUsages.trigger), U(CommonUsages.triggerButton), U(CommonUsages.grip), U(CommonUsages.gripButton),
                U(CommonUsages.menuButton), U(CommonUsages.primaryButton), U(CommonUsages.primary2DAxis),
                U(CommonUsages.primary2DAxisClick), U(CommonUsages.primary2DAxisTouch));
        }
        public static void DisconnectDevice(XRNode node)
        {
            if (node == XRNode.Head) node = XRNode.CenterEye;
            var d = DeviceAt(node);
            if (d == null) return;
            bool active = XRSettings.isDeviceActive;
            s_Devices.Remove(d);
            if (active) InputDevices.RaiseDisconnected(new InputDevice(d.Id));
        }

        // Sets a usage's value on the device at a node (the usage is added if the device lacks it).
        public static void SetFeature(XRNode node, string usage, object value)
        {
            if (node == XRNode.Head) node = XRNode.CenterEye;
            var d = DeviceAt(node) ?? throw new InvalidOperationException("no XR device at " + node);
            Put(d, usage, value);
        }
        public static void SetFeature<T>(XRNode node, InputFeatureUsage<T> usage, T value) => SetFeature(node, usage.name, value);

        public static void Reset()
        {
            Present = false; DeviceName = ""; Model = ""; Space = TrackingSpaceType.RoomScale;
            s_OriginPosition = Vector3.zero; s_OriginRotation = Quaternion.identity;
            s_Nodes.Clear(); s_Devices.Clear(); s_NoAutoTracking.Clear(); ClearRecords();
            XRSettings.ResetState();
            InputTracking.disablePositionalTracking = false;
            InputDevices.ClearEvents();
        }

        // ---- internals ----
        static InputFeatureUsage U<T>(InputFeatureUsage<T> u) => (InputFeatureUsage)u;
        static Node GetNode(XRNode node)
        {
            if (!s_Nodes.TryGetValue(node, out var n)) s_Nodes[node] = n = new Node { Id = s_NextId++ };
            return n;
        }
        static Device DeviceAt(XRNode node) { foreach (var d in s_Devices) if (d.Node == node) return d; return null; }
        internal static Device Find(ulong id) { foreach (var d in s_Devices) if (d.Id == id) return d; return null; }
        static void Put(Device d, string usage, object value, Type type = null)
        {
            type = type ?? value?.GetType();
            if (!d.Values.ContainsKey(usage)) d.Usages.Add(new InputFeatureUsage(usage, type));
            d.Values[usage] = value;
        }

        // Raw room-scale pose -> the current tracking space (Stationary is relative to the last recentre).
        internal static Vector3 ToTracking(Vector3 p)
            => Space == TrackingSpaceType.Stationary ? Quaternion.Inverse(s_OriginRotation) * (p - s_OriginPosition) : p;
        internal static Quaternion ToTracking(Quaternion q)
            => Space == TrackingSpaceType.Stationary ? Quaternion.Inverse(s_OriginRotation) * q : q;
    }
}
