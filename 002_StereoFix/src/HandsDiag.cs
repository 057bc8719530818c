/*
 * Per-frame diagnostics for XR hand input. Each Tick polls the XR device list for button and axis
 * transitions, legacy joystick keys and axes, and Rewired's last active controller. It then
 * records tracked positions, and about once per real-time second it logs a multi-line snapshot.
 * Start, run lazily from the first Tick, hooks Application.onBeforeRender so OnBeforeRender can
 * compare the positions read in Tick with those read before rendering; it only does so in frames
 * where Tick already set s_updateFrame. Snapshot depends on PollLegacy having built s_axisNames,
 * which Tick's order guarantees, and it resets the timing counters that the two pose methods
 * accumulate.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Rewired;
using UnityEngine;
using UnityEngine.XR;

namespace StereoFix
{
    // Hands diagnostic: logs the XR input devices the runtime lists, their feature usages and
    // every transition of their buttons and axes, legacy Input joystick keys and axes, the
    // Rewired controllers, and how tracked poses read in Update compare with those read just
    // before rendering. A summary is written once per second.
    public static class HandsDiag
    {
        private const string Prefix = "[StereoFix] hands diag: ";
        private const float SnapshotSeconds = 1f;
        /// <summary>
        /// AnalogOn and AnalogOff form a hysteresis band: a value must exceed 0.2 to turn on and
        /// fall below 0.1 to turn off, so a value of 0.15 keeps whichever state it already had and
        /// a jittering axis does not flood the log.
        /// </summary>
        private const float AnalogOn = 0.2f;
        private const float AnalogOff = 0.1f;
        /// <summary>
        /// The joystick key range is inclusive, so it spans 509 - 330 + 1 = 180 codes, which must
        /// stay equal to the length of s_keys.
        /// </summary>
        private const int FirstJoystickKey = 330;
        private const int LastJoystickKey = 509;
        /// <summary>
        /// 16 joysticks times 29 axes gives 464 candidate axis names, each probed once by
        /// FindLegacyAxes.
        /// </summary>
        private const int LegacyJoysticks = 16;
        private const int LegacyAxes = 29;

        /// <summary>
        /// Per-device record created once by Describe. Id is the sequence number used in log lines.
        /// SeenFrame detects when a device drops out of the list. Enumerated holds the runtime's
        /// unique usages. Bools, Floats and Axes are the typed usages that PollEdges reads every
        /// frame. Pressed and Active keep the last button state and analog on/off state, keyed by
        /// usage name.
        /// </summary>
        private sealed class Device
        {
            public InputDevice Handle;
            public int Id;
            public int SeenFrame;
            public readonly List<InputFeatureUsage> Enumerated = new List<InputFeatureUsage>();
            public readonly List<InputFeatureUsage<bool>> Bools = new List<InputFeatureUsage<bool>>();
            public readonly List<InputFeatureUsage<float>> Floats = new List<InputFeatureUsage<float>>();
            public readonly List<InputFeatureUsage<Vector2>> Axes = new List<InputFeatureUsage<Vector2>>();
            public readonly Dictionary<string, bool> Pressed = new Dictionary<string, bool>();
            public readonly Dictionary<string, bool> Active = new Dictionary<string, bool>();
        }

        // Common usages are also polled on devices that do not list them; matching is by name.
        private static readonly InputFeatureUsage<bool>[] s_commonBools = {
            CommonUsages.isTracked, CommonUsages.triggerButton, CommonUsages.gripButton,
            CommonUsages.menuButton, CommonUsages.primaryButton, CommonUsages.primaryTouch,
            CommonUsages.secondaryButton, CommonUsages.secondaryTouch,
            CommonUsages.primary2DAxisClick, CommonUsages.primary2DAxisTouch };
        private static readonly InputFeatureUsage<float>[] s_commonFloats = {
            CommonUsages.trigger, CommonUsages.grip };
        private static readonly InputFeatureUsage<Vector2>[] s_commonAxes = {
            CommonUsages.primary2DAxis, CommonUsages.secondary2DAxis };

        /// <summary>
        /// Refilled by InputDevices.GetDevices on every poll; Snapshot reports its Count as this
        /// frame's device total.
        /// </summary>
        private static readonly List<InputDevice> s_handles = new List<InputDevice>();
        /// <summary>
        /// Scratch list reused for both role queries in Snapshot, so each count is read before the
        /// next query refills it.
        /// </summary>
        private static readonly List<InputDevice> s_scratchHandles = new List<InputDevice>();
        private static readonly Dictionary<InputDevice, Device> s_devices = new Dictionary<InputDevice, Device>();
        /// <summary>
        /// Departed handles are collected here first because removing entries from s_devices while
        /// enumerating it would throw.
        /// </summary>
        private static readonly List<InputDevice> s_gone = new List<InputDevice>();
        /// <summary>
        /// Shared node-state buffer that NodePosition reads; each caller refreshes it with
        /// GetNodeStates before probing.
        /// </summary>
        private static readonly List<XRNodeState> s_nodes = new List<XRNodeState>();
        private static bool s_started;
        /// <summary>
        /// Starts at zero, so the first Tick writes a snapshot immediately.
        /// </summary>
        private static float s_nextSnapshot;
        /// <summary>
        /// Pre-incremented in Describe, so device ids start at 1.
        /// </summary>
        private static int s_nextId;

        /// <summary>
        /// Parallel arrays indexed alike; all three stay null until the first PollLegacy calls
        /// FindLegacyAxes.
        /// </summary>
        private static string[] s_axisNames;
        private static float[] s_axisValues;
        private static bool[] s_axisActive;
        /// <summary>
        /// Indexed by key code minus FirstJoystickKey; all false initially, so only keys already
        /// held produce a log line on the first poll.
        /// </summary>
        private static readonly bool[] s_keys = new bool[180];
        /// <summary>
        /// Last joystick listings that Snapshot printed; both start null, so the first snapshot
        /// always prints them.
        /// </summary>
        private static string s_joystickNames;
        private static string s_rewiredJoysticks;
        /// <summary>
        /// A private sentinel object that no controller reference or null can equal, so the first
        /// PollRewired logs the last active controller even when it is none.
        /// </summary>
        private static object s_lastController = new object();

        /// <summary>
        /// The five probe arrays share indexes 0 to 4 in the same order as Probe's cases. The
        /// counters accumulate between snapshots and are reset by Snapshot.
        /// </summary>
        private static readonly string[] s_probeNames = { "head node", "left node", "right node", "left device", "right device" };
        private static readonly Vector3[] s_atUpdate = new Vector3[5];
        private static readonly bool[] s_haveUpdate = new bool[5];
        private static readonly int[] s_samples = new int[5];
        private static readonly int[] s_sameAtRender = new int[5];
        private static readonly int[] s_changedSinceUpdate = new int[5];
        private static readonly int[] s_updates = new int[5];
        private static readonly double[] s_renderDelta = new double[5];
        /// <summary>
        /// -1 means no Update has recorded poses yet, so OnBeforeRender ignores frames before the
        /// first Tick.
        /// </summary>
        private static int s_updateFrame = -1;

        /// <summary>
        /// Expected once per frame; the pose comparison and the per-frame edge logs assume that
        /// cadence. camera is only read by Snapshot and may be null.
        /// </summary>
        public static void Tick(Transform camera)
        {
            if (!s_started) Start();
            try
            {
                PollDevices();
                PollLegacy();
                PollRewired();
                RecordUpdatePoses();
                // The next snapshot time is measured from now rather than from the previous
                // deadline, so a long stall yields one snapshot instead of a burst.
                if (Time.realtimeSinceStartup >= s_nextSnapshot)
                {
                    s_nextSnapshot = Time.realtimeSinceStartup + SnapshotSeconds;
                    Snapshot(camera);
                }
            }
            catch (Exception e)
            {
                // Any exception from a poll or snapshot switches HandsConfig.Diag off.
                // OnBeforeRender checks that flag, so the render-time sampling stops as well,
                // while the event handlers stay subscribed.
                HandsConfig.Diag = false;
                Debug.Log(Prefix + "failed, diag off: " + e);
            }
        }

        private static void Start()
        {
            // Set before subscribing so the handlers below are added only once; they are never
            // removed.
            s_started = true;
            Application.onBeforeRender += OnBeforeRender;
            InputDevices.deviceConnected += d => Debug.Log(Prefix + "deviceConnected \"" + d.name + "\" role=" + d.role);
            InputDevices.deviceDisconnected += d => Debug.Log(Prefix + "deviceDisconnected \"" + d.name + "\"");
            Debug.Log(Prefix + "on, device " + XRSettings.loadedDeviceName + " model \"" + XRDevice.model
                + "\" Unity " + Application.unityVersion);
        }

        /// <summary>
        /// Each listed handle is described on first sight and then edge-polled. Stamping SeenFrame
        /// with the current frame, then collecting entries that lack that stamp, finds devices that
        /// left the list; each such device logs one line and loses its record and its button state.
        /// </summary>
        private static void PollDevices()
        {
            InputDevices.GetDevices(s_handles);
            foreach (InputDevice handle in s_handles)
            {
                Device device;
                if (!s_devices.TryGetValue(handle, out device))
                {
                    device = Describe(handle);
                    s_devices.Add(handle, device);
                }
                device.SeenFrame = Time.frameCount;
                PollEdges(device);
            }
            s_gone.Clear();
            foreach (KeyValuePair<InputDevice, Device> e in s_devices)
                if (e.Value.SeenFrame != Time.frameCount) s_gone.Add(e.Key);
            foreach (InputDevice handle in s_gone)
            {
                Debug.Log(Prefix + "#" + s_devices[handle].Id + " no longer listed");
                s_devices.Remove(handle);
            }
        }

        /// <summary>
        /// TryGetFeatureUsages may report a usage more than once, so duplicates are dropped and the
        /// log shows unique against total, for example "12 unique of 14". Only bool, float and
        /// Vector2 usages are polled for edges; other types appear only in snapshots through Value.
        /// </summary>
        private static Device Describe(InputDevice handle)
        {
            Device device = new Device { Handle = handle, Id = ++s_nextId };
            List<InputFeatureUsage> all = new List<InputFeatureUsage>();
            bool enumerated = handle.TryGetFeatureUsages(all);
            foreach (InputFeatureUsage usage in all)
                if (!device.Enumerated.Contains(usage)) device.Enumerated.Add(usage);

            StringBuilder text = new StringBuilder();
            text.Append(Prefix).Append("device #").Append(device.Id).Append(" \"").Append(handle.name)
                .Append("\" role=").Append(handle.role).Append(" valid=").Append(handle.isValid)
                .Append(" usages(").Append(enumerated
                    ? device.Enumerated.Count + " unique of " + all.Count : "TryGetFeatureUsages=false").Append("):");
            foreach (InputFeatureUsage usage in device.Enumerated)
            {
                // TypeOf returns null when reading the usage type throws; such usages are logged
                // as custom and are never polled.
                Type type = TypeOf(usage);
                text.Append(' ').Append(usage.name).Append(':').Append(type == null ? "custom" : type.Name);
                if (type == typeof(bool)) device.Bools.Add(usage.As<bool>());
                else if (type == typeof(float)) device.Floats.Add(usage.As<float>());
                else if (type == typeof(Vector2)) device.Axes.Add(usage.As<Vector2>());
            }
            // A common usage is added only if the same typed list has no usage of that name, so a
            // listed button is not read twice. A listed usage with the same name but a different
            // type does not suppress the common one.
            foreach (InputFeatureUsage<bool> usage in s_commonBools)
                if (!device.Bools.Exists(u => u.name == usage.name)) device.Bools.Add(usage);
            foreach (InputFeatureUsage<float> usage in s_commonFloats)
                if (!device.Floats.Exists(u => u.name == usage.name)) device.Floats.Add(usage);
            foreach (InputFeatureUsage<Vector2> usage in s_commonAxes)
                if (!device.Axes.Exists(u => u.name == usage.name)) device.Axes.Add(usage);

            HapticCapabilities haptics;
            if (handle.TryGetHapticCapabilities(out haptics))
                text.Append(" | haptics channels=").Append(haptics.numChannels)
                    .Append(" impulse=").Append(haptics.supportsImpulse)
                    .Append(" buffer=").Append(haptics.supportsBuffer);
            else text.Append(" | haptics: TryGetHapticCapabilities=false");
            Debug.Log(text.ToString());
            return device;
        }

        // One read per bound usage; each transition is logged as one line.
        private static void PollEdges(Device device)
        {
            // A failed read is skipped without touching Pressed. On the first successful read only
            // a true value is logged as down, so a button already held when the device appears is
            // reported while a released one stays silent; after that, every change logs down or
            // up.
            foreach (InputFeatureUsage<bool> usage in device.Bools)
            {
                bool value;
                if (!device.Handle.TryGetFeatureValue(usage, out value)) continue;
                bool previous;
                bool had = device.Pressed.TryGetValue(usage.name, out previous);
                device.Pressed[usage.name] = value;
                if (had && value == previous) continue;
                if (!had && !value) continue;
                Debug.Log(Prefix + "#" + device.Id + " " + usage.name + (value ? " down" : " up")
                    + " f=" + Time.frameCount);
            }
            // Floats use the absolute value, so a negative reading such as -0.5 turns the usage on
            // just as 0.5 does.
            foreach (InputFeatureUsage<float> usage in device.Floats)
            {
                float value;
                if (device.Handle.TryGetFeatureValue(usage, out value))
                    Analog(device, usage.name, Mathf.Abs(value), value.ToString("F2"));
            }
            // Vector2 axes use their length, so (0.15, 0.15) has magnitude about 0.21 and turns on
            // even though neither component exceeds 0.2.
            foreach (InputFeatureUsage<Vector2> usage in device.Axes)
            {
                Vector2 value;
                if (device.Handle.TryGetFeatureValue(usage, out value))
                    Analog(device, usage.name, value.magnitude, value.ToString("F2"));
            }
        }

        /// <summary>
        /// A name missing from Active reads as inactive. Tracing 0.25, 0.15 and 0.05 gives on, no
        /// change, then off. The value is shown only in the on line.
        /// </summary>
        private static void Analog(Device device, string name, float magnitude, string shown)
        {
            bool active;
            device.Active.TryGetValue(name, out active);
            if (!active && magnitude > AnalogOn)
            {
                device.Active[name] = true;
                Debug.Log(Prefix + "#" + device.Id + " " + name + " on " + shown + " f=" + Time.frameCount);
            }
            else if (active && magnitude < AnalogOff)
            {
                device.Active[name] = false;
                Debug.Log(Prefix + "#" + device.Id + " " + name + " off f=" + Time.frameCount);
            }
        }

        /// <summary>
        /// Reading usage.type can throw InvalidCastException; that case maps to null, which callers
        /// print as custom.
        /// </summary>
        private static Type TypeOf(InputFeatureUsage usage)
        {
            try { return usage.type; }
            catch (InvalidCastException) { return null; }
        }

        /// <summary>
        /// Formats one reading by type: bools as 1 or 0, floats and Vector2 to two decimals,
        /// Vector3 to three, and quaternions as Euler angles in whole degrees. A failed read gives
        /// "n/a", an unhandled type gives its name in parentheses, and a null type gives "custom".
        /// </summary>
        private static string Value(InputDevice handle, InputFeatureUsage usage)
        {
            Type type = TypeOf(usage);
            if (type == typeof(bool)) { bool v; return handle.TryGetFeatureValue(usage.As<bool>(), out v) ? (v ? "1" : "0") : "n/a"; }
            if (type == typeof(uint)) { uint v; return handle.TryGetFeatureValue(usage.As<uint>(), out v) ? v.ToString() : "n/a"; }
            if (type == typeof(float)) { float v; return handle.TryGetFeatureValue(usage.As<float>(), out v) ? v.ToString("F2") : "n/a"; }
            if (type == typeof(Vector2)) { Vector2 v; return handle.TryGetFeatureValue(usage.As<Vector2>(), out v) ? v.ToString("F2") : "n/a"; }
            if (type == typeof(Vector3)) { Vector3 v; return handle.TryGetFeatureValue(usage.As<Vector3>(), out v) ? v.ToString("F3") : "n/a"; }
            if (type == typeof(Quaternion)) { Quaternion v; return handle.TryGetFeatureValue(usage.As<Quaternion>(), out v) ? v.eulerAngles.ToString("F0") : "n/a"; }
            return type == null ? "custom" : "(" + type.Name + ")";
        }

        // Legacy Input is polled over the whole joystick KeyCode range and every JoyNAxisM name.
        private static void PollLegacy()
        {
            // Only changes are logged, since each key is compared with its stored state from the
            // previous poll.
            for (int code = FirstJoystickKey; code <= LastJoystickKey; code++)
            {
                bool down = Input.GetKey((KeyCode)code);
                if (down == s_keys[code - FirstJoystickKey]) continue;
                s_keys[code - FirstJoystickKey] = down;
                Debug.Log(Prefix + "legacy " + (KeyCode)code + (down ? " down" : " up") + " f=" + Time.frameCount);
            }
            // Axis discovery runs once, on the first poll, because probing all 464 names relies on
            // exceptions.
            if (s_axisNames == null) FindLegacyAxes();
            for (int i = 0; i < s_axisNames.Length; i++)
            {
                float value = Input.GetAxisRaw(s_axisNames[i]);
                // The raw value is stored every frame so Snapshot can list the current nonzero
                // axes.
                s_axisValues[i] = value;
                float magnitude = Mathf.Abs(value);
                if (!s_axisActive[i] && magnitude > AnalogOn)
                {
                    s_axisActive[i] = true;
                    Debug.Log(Prefix + "legacy " + s_axisNames[i] + " on " + value.ToString("F2") + " f=" + Time.frameCount);
                }
                else if (s_axisActive[i] && magnitude < AnalogOff)
                {
                    s_axisActive[i] = false;
                    Debug.Log(Prefix + "legacy " + s_axisNames[i] + " off f=" + Time.frameCount);
                }
            }
            // Logged every frame in which any key went down, as a cross-check when no joystick key
            // or axis above reported anything.
            if (Input.anyKeyDown) Debug.Log(Prefix + "Input.anyKeyDown f=" + Time.frameCount);
        }

        // An axis exists only if reading it does not throw.
        private static void FindLegacyAxes()
        {
            List<string> names = new List<string>();
            int missing = 0;
            for (int j = 1; j <= LegacyJoysticks; j++)
                for (int a = 1; a <= LegacyAxes; a++)
                {
                    string name = "Joy" + j + "Axis" + a;
                    try { Input.GetAxisRaw(name); names.Add(name); }
                    catch (Exception) { missing++; }
                }
            s_axisNames = names.ToArray();
            s_axisValues = new float[s_axisNames.Length];
            s_axisActive = new bool[s_axisNames.Length];
            Debug.Log(Prefix + "legacy axes: " + s_axisNames.Length + " defined, " + missing + " missing");
        }

        private static void PollRewired()
        {
            // Only player 0 is inspected, and nothing is read until Rewired reports ready.
            if (!ReInput.isReady) return;
            Player player = ReInput.players.GetPlayer(0);
            Controller last = player == null ? null : player.controllers.GetLastActiveController();
            // Casting to object forces a reference comparison, so a change is logged whenever the
            // last active controller becomes a different object or becomes null.
            if ((object)last != s_lastController)
            {
                s_lastController = last;
                Debug.Log(Prefix + "rewired last active controller: " + (last == null
                    ? "none" : last.type + " \"" + last.name + "\" hardware \"" + last.hardwareName + "\"")
                    + " f=" + Time.frameCount);
            }
        }

        /// <summary>
        /// Returns the joystick count followed by each id, name and hardware name; Snapshot
        /// compares this string with the previous one to decide whether to print it.
        /// </summary>
        private static string RewiredJoysticks()
        {
            if (!ReInput.isReady) return "not ready";
            IList<Joystick> joysticks = ReInput.controllers.Joysticks;
            StringBuilder text = new StringBuilder();
            text.Append(joysticks.Count);
            foreach (Joystick joystick in joysticks)
                text.Append(" [").Append(joystick.id).Append(" \"").Append(joystick.name)
                    .Append("\" hardware \"").Append(joystick.hardwareName).Append("\"]");
            return text.ToString();
        }

        // Records the probed poses in Update; OnBeforeRender compares them with the poses read
        // just before rendering in the same frame.
        private static void RecordUpdatePoses()
        {
            // Marks this frame so OnBeforeRender only compares against positions recorded in the
            // same frame.
            s_updateFrame = Time.frameCount;
            // Probe's node cases read s_nodes, so it must be refreshed before the loop.
            InputTracking.GetNodeStates(s_nodes);
            for (int i = 0; i < s_atUpdate.Length; i++)
            {
                Vector3 value;
                bool have = Probe(i, out value);
                // A pair is counted only when both this read and the previous Update read
                // succeeded. Vector3.Equals compares exactly, so any change in any component
                // counts as changed.
                if (have && s_haveUpdate[i])
                {
                    s_updates[i]++;
                    if (!value.Equals(s_atUpdate[i])) s_changedSinceUpdate[i]++;
                }
                s_haveUpdate[i] = have;
                // The position is stored even when the read failed; s_haveUpdate then blocks its
                // use in the next comparison.
                s_atUpdate[i] = value;
            }
        }

        private static void OnBeforeRender()
        {
            // Frames where Tick did not run, and frames after diagnostics were switched off, take
            // no samples.
            if (!HandsConfig.Diag || Time.frameCount != s_updateFrame) return;
            InputTracking.GetNodeStates(s_nodes);
            for (int i = 0; i < s_atUpdate.Length; i++)
            {
                Vector3 value;
                // A sample needs both this frame's Update read and a successful read now.
                if (!s_haveUpdate[i] || !Probe(i, out value)) continue;
                s_samples[i]++;
                if (value.Equals(s_atUpdate[i])) s_sameAtRender[i]++;
                // The summed distance is in tracking units; Snapshot divides it by the sample
                // count and multiplies by 1000 for the mm column. For example, three samples
                // totalling 0.006 print as 2.00 mm.
                s_renderDelta[i] += (value - s_atUpdate[i]).magnitude;
            }
        }

        /// <summary>
        /// Index 0 reads the CenterEye node, 1 and 2 the hand nodes from s_nodes, and 3 and 4 the
        /// devicePosition of the device at each hand node. Any index above 3 falls through to the
        /// right-hand device.
        /// </summary>
        private static bool Probe(int index, out Vector3 position)
        {
            switch (index)
            {
                case 0: return NodePosition(XRNode.CenterEye, out position);
                case 1: return NodePosition(XRNode.LeftHand, out position);
                case 2: return NodePosition(XRNode.RightHand, out position);
                case 3: return InputDevices.GetDeviceAtXRNode(XRNode.LeftHand)
                    .TryGetFeatureValue(CommonUsages.devicePosition, out position);
                default: return InputDevices.GetDeviceAtXRNode(XRNode.RightHand)
                    .TryGetFeatureValue(CommonUsages.devicePosition, out position);
            }
        }

        /// <summary>
        /// Uses the first state of the requested node type and returns that state's own position
        /// result; if no state matches, it yields zero and false.
        /// </summary>
        private static bool NodePosition(XRNode type, out Vector3 position)
        {
            foreach (XRNodeState state in s_nodes)
                if (state.nodeType == type) return state.TryGetPosition(out position);
            position = Vector3.zero;
            return false;
        }

        private static void Snapshot(Transform camera)
        {
            StringBuilder text = new StringBuilder();

            // These handles are labelled through DeviceLabel, which prefers the ids assigned by
            // PollDevices in this same Tick.
            InputDevice leftHand = InputDevices.GetDeviceAtXRNode(XRNode.LeftHand);
            InputDevice rightHand = InputDevices.GetDeviceAtXRNode(XRNode.RightHand);
            InputDevices.GetDevicesWithRole(InputDeviceRole.LeftHanded, s_scratchHandles);
            int leftByRole = s_scratchHandles.Count;
            InputDevices.GetDevicesWithRole(InputDeviceRole.RightHanded, s_scratchHandles);
            int rightByRole = s_scratchHandles.Count;
            text.Append(Prefix).Append("f=").Append(Time.frameCount)
                .Append(" space=").Append(XRDevice.GetTrackingSpaceType())
                .Append(" devices=").Append(s_handles.Count)
                .Append(" atLeftHand=").Append(DeviceLabel(leftHand))
                .Append(" atRightHand=").Append(DeviceLabel(rightHand))
                .Append(" role LeftHanded=").Append(leftByRole).Append(" RightHanded=").Append(rightByRole);

            // The node dump reads fresh states rather than those cached by RecordUpdatePoses.
            InputTracking.GetNodeStates(s_nodes);
            text.Append('\n').Append(Prefix).Append("nodes:");
            foreach (XRNodeState state in s_nodes)
            {
                text.Append(" | ").Append(state.nodeType).Append(" '")
                    .Append(InputTracking.GetNodeName(state.uniqueID)).Append("' tracked=")
                    .Append(state.tracked ? 1 : 0);
                Vector3 position;
                if (state.TryGetPosition(out position)) text.Append(" pos=").Append(position.ToString("F3"));
                Quaternion rotation;
                if (state.TryGetRotation(out rotation)) text.Append(" rot=").Append(rotation.eulerAngles.ToString("F0"));
            }
            Vector3 head = InputTracking.GetLocalPosition(XRNode.CenterEye);
            Vector3 left = InputTracking.GetLocalPosition(XRNode.LeftHand);
            Vector3 right = InputTracking.GetLocalPosition(XRNode.RightHand);
            // Hand offsets are relative to the head, each followed by its length between bars; a
            // left-hand offset of (0.3, -0.4, 0) shows |0.50|.
            text.Append('\n').Append(Prefix).Append("origin: head ").Append(head.ToString("F3"))
                .Append(" left-head ").Append((left - head).ToString("F3")).Append(" |").Append((left - head).magnitude.ToString("F2"))
                .Append("| right-head ").Append((right - head).ToString("F3")).Append(" |").Append((right - head).magnitude.ToString("F2"))
                .Append("| camera local ").Append(camera != null ? camera.localPosition.ToString("F3") : "none");

            foreach (Device device in s_devices.Values)
            {
                text.Append('\n').Append(Prefix).Append('#').Append(device.Id).Append(" \"")
                    .Append(device.Handle.name).Append("\" ").Append(device.Handle.role).Append(':');
                // Value covers more types than PollEdges polls, so uint, Vector3 and quaternion
                // usages also appear here.
                foreach (InputFeatureUsage usage in device.Enumerated)
                    text.Append(' ').Append(usage.name).Append('=').Append(Value(device.Handle, usage));
                // Common usages the device did not list are appended with a "(common)" marker; the
                // lambdas defer each read until AppendIfNotEnumerated decides it is needed.
                foreach (InputFeatureUsage<bool> usage in s_commonBools)
                    AppendIfNotEnumerated(text, device, usage.name, () =>
                    {
                        bool v; return device.Handle.TryGetFeatureValue(usage, out v) ? (v ? "1" : "0") : "n/a";
                    });
                foreach (InputFeatureUsage<float> usage in s_commonFloats)
                    AppendIfNotEnumerated(text, device, usage.name, () =>
                    {
                        float v; return device.Handle.TryGetFeatureValue(usage, out v) ? v.ToString("F2") : "n/a";
                    });
                foreach (InputFeatureUsage<Vector2> usage in s_commonAxes)
                    AppendIfNotEnumerated(text, device, usage.name, () =>
                    {
                        Vector2 v; return device.Handle.TryGetFeatureValue(usage, out v) ? v.ToString("F2") : "n/a";
                    });
            }

            text.Append('\n').Append(Prefix).Append("pose timing (last second):");
            for (int i = 0; i < s_probeNames.Length; i++)
            {
                text.Append(" | ").Append(s_probeNames[i]).Append(": ");
                // A probe with neither updates nor render samples in the window prints n/a instead
                // of empty ratios.
                if (s_samples[i] == 0 && s_updates[i] == 0) { text.Append("n/a"); continue; }
                text.Append("changed between updates ").Append(s_changedSinceUpdate[i]).Append('/').Append(s_updates[i])
                    .Append(", identical at render ").Append(s_sameAtRender[i]).Append('/').Append(s_samples[i])
                    .Append(", mean update->render ")
                    .Append(s_samples[i] > 0 ? (s_renderDelta[i] / s_samples[i] * 1000).ToString("F2") : "-")
                    .Append(" mm");
                // The counters are cleared after printing, so each line covers only the time since
                // the previous snapshot.
                s_samples[i] = 0; s_sameAtRender[i] = 0; s_changedSinceUpdate[i] = 0; s_updates[i] = 0; s_renderDelta[i] = 0;
            }

            string joysticks = string.Join(" | ", Input.GetJoystickNames());
            string rewired = RewiredJoysticks();
            // Joystick listings are printed only when either the legacy or the Rewired string
            // differs from the last one printed.
            if (joysticks != s_joystickNames || rewired != s_rewiredJoysticks)
            {
                s_joystickNames = joysticks;
                s_rewiredJoysticks = rewired;
                text.Append('\n').Append(Prefix).Append("legacy joysticks [").Append(joysticks)
                    .Append("] rewired joysticks ").Append(rewired);
            }
            text.Append('\n').Append(Prefix).Append("legacy axes nonzero:");
            int nonzero = 0;
            // Lists at most 40 axes whose value from this frame's PollLegacy exceeds 0.01 in
            // magnitude; s_axisNames is already built because PollLegacy runs earlier in Tick.
            for (int i = 0; i < s_axisNames.Length && nonzero < 40; i++)
                if (Mathf.Abs(s_axisValues[i]) > 0.01f)
                {
                    text.Append(' ').Append(s_axisNames[i]).Append('=').Append(s_axisValues[i].ToString("F2"));
                    nonzero++;
                }
            if (nonzero == 0) text.Append(" none");
            Debug.Log(text.ToString());
        }

        private static void AppendIfNotEnumerated(StringBuilder text, Device device, string name, Func<string> value)
        {
            // Matches by name against the listed usages of any type, so a listed usage of a
            // different type also suppresses the common one.
            if (!device.Enumerated.Exists(u => u.name == name))
                text.Append(' ').Append(name).Append("(common)=").Append(value());
        }

        private static string DeviceLabel(InputDevice handle)
        {
            // Returns "invalid" for an invalid handle, the "#" id for a tracked device, and
            // otherwise the quoted device name for a valid handle with no record.
            if (!handle.isValid) return "invalid";
            Device device;
            return s_devices.TryGetValue(handle, out device) ? "#" + device.Id : "\"" + handle.name + "\"";
        }
    }
}
