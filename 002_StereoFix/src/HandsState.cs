/*
 * Holds each hand controller's per-frame state and decides which hand points. EnsureFrame runs at
 * most once per Unity frame. It resolves each hand node to a device with a trigger, updates that
 * hand's tracked flag and last-known pose, and switches to the fake hand when no hand is connected
 * and fakehand is set. Then it hands both devices to HandsInput.Poll. Active, Aiming and
 * PointerPose read this state, and PointingRight picks the configured hand unless only the other
 * one is connected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR;
using Object = UnityEngine.Object;

namespace StereoFix {
    public static partial class Hands {
        static readonly Vector3 FakeHandOffset = new Vector3(0.2f, -0.3f, 0.35f);

        /// <summary>
        /// Seconds of real time after Report's first call before anything is logged.
        /// </summary>
        const float ReportDelaySeconds = 5f;

        /// <summary>
        /// −1 does not match Time.frameCount, so the first EnsureFrame always refreshes.
        /// </summary>
        static int s_frame = -1;

        static readonly List<InputDevice> s_devices = new List<InputDevice>();
        static readonly List<XRNodeState> s_nodes = new List<XRNodeState>();
        /// <summary>
        /// Reused as the buffer for each HasTrigger lookup.
        /// </summary>
        static readonly List<InputFeatureUsage> s_usages = new List<InputFeatureUsage>();
        /// <summary>
        /// Caches per device whether it has a trigger, true or false, so each device's usages are
        /// listed only once.
        /// </summary>
        static readonly Dictionary<InputDevice, bool> s_hasTrigger = new Dictionary<InputDevice, bool>();

        static InputDevice s_leftDevice;
        static InputDevice s_rightDevice;
        static bool s_leftConnected;
        static bool s_rightConnected;
        static bool s_leftTracked;
        static bool s_rightTracked;
        static Vector3 s_leftPosition;
        static Vector3 s_rightPosition;
        static bool s_fake;

        static Quaternion s_leftRotation = Quaternion.identity;
        static Quaternion s_rightRotation = Quaternion.identity;
        static float s_rewiredWalkSince = float.NegativeInfinity;
        static float s_nextDriftLog;
        const float DriftMagnitude = 0.45f;
        const float DriftSeconds = 4f;
        /// <summary>
        /// −1 means Report has not yet scheduled its first log.
        /// </summary>
        static float s_reportAt = -1f;
        /// <summary>
        /// −1 never equals a real mask (0..7), so the first eligible report always logs.
        /// </summary>
        static int s_reported = -1;
        /// <summary>
        /// Zeroed by EnsureFrame, then counted up by Resolve. Report prints it.
        /// </summary>
        static int s_ignored;

        public static bool Active {
            // Counts connected hands, not tracked ones, so a hand that lost tracking still counts.
            get { return s_leftConnected || s_rightConnected || s_fake; }
        }

        public static bool Aiming {
            // The fake hand always aims. A real hand aims only while the chosen pointing hand is
            // tracked.
            get { return s_fake ? true : PointingRight() ? s_rightTracked : s_leftTracked; }
        }

        internal static bool PointerIsRight {
            get { return PointingRight(); }
        }

        // The pointing wand's pose in world terms. False when no hand is tracked or there is
        // no camera to measure against.
        internal static bool PointerPose(out Vector3 origin, out Quaternion rotation) {
            // Unlike Aim, this reads the device's pose at call time, skips the camera match and
            // does not count calls.
            origin = Vector3.zero;
            rotation = Quaternion.identity;
            if (!Aiming || s_camera == null) {
                return false;
            }

            bool right = PointingRight();
            Vector3 poseOrigin;
            Quaternion poseRotation;
            if (s_fake) {
                FakePose(out poseOrigin, out poseRotation);
            } else {
                // Falls back to the last-known pose when a fresh one cannot be read.
                if (!ReadPose(right ? s_rightDevice : s_leftDevice, out poseOrigin, out poseRotation)) {
                    poseOrigin = right ? s_rightPosition : s_leftPosition;
                    poseRotation = right ? s_rightRotation : s_leftRotation;
                }
                poseRotation = AimTilt(poseRotation);
            }
            ToWorld(poseOrigin, poseRotation, out origin, out rotation);
            return true;
        }

        internal static int TakeAimCalls() {
            int calls = s_aimCalls;
            // Returns the calls since the last take and starts a new count.
            s_aimCalls = 0;
            return calls;
        }

        static void EnsureFrame() {
            if (s_frame == Time.frameCount) {
                return;
            }
            s_frame = Time.frameCount;
            s_ignored = 0;

            // The previous tracked flags are kept only to log changes in diag mode.
            bool wasLeft = s_leftTracked;
            bool wasRight = s_rightTracked;
            s_leftConnected = Resolve(XRNode.LeftHand, ref s_leftDevice, ref s_leftPosition, ref s_leftRotation, out s_leftTracked);
            s_rightConnected = Resolve(XRNode.RightHand, ref s_rightDevice, ref s_rightPosition, ref s_rightRotation, out s_rightTracked);
            // The fake hand is used only when neither real hand is connected.
            s_fake = !s_leftConnected && !s_rightConnected && HandsConfig.FakeHand > 0;
            // Polled exactly once per frame because of the frame guard above, so HandsInput's Down
            // and Up compare consecutive frames.
            HandsInput.Poll(s_leftDevice, s_leftConnected, s_rightDevice, s_rightConnected);
            if (HandsConfig.Diag) {
                if (s_leftConnected && wasLeft != s_leftTracked) {
                    Debug.Log("[StereoFix] hands: left " + (s_leftTracked ? "tracked again" : "lost tracking (buttons still count)"));
                }
                if (s_rightConnected && wasRight != s_rightTracked) {
                    Debug.Log("[StereoFix] hands: right " + (s_rightTracked ? "tracked again" : "lost tracking (buttons still count)"));
                }
            }
        }

        // A hand is connected when its device exposes the Trigger usage; a device without
        // one is counted as ignored. The pose is only taken while the device is tracked, so
        // the last-known pose holds through lost tracking.
        static bool Resolve(XRNode node, ref InputDevice device, ref Vector3 position,
            ref Quaternion rotation, out bool tracked) {
            // The device and pose refs are left as they were unless a valid device with a trigger
            // is found, so the last device and pose carry over.
            tracked = false;

            InputDevice candidate = InputDevices.GetDeviceAtXRNode(node);
            if (!candidate.isValid) {
                return false;
            }
            if (!HasTrigger(candidate)) {
                s_ignored++;
                return false;
            }

            device = candidate;
            // When isTracked cannot be read, the hand counts as untracked.
            if (candidate.TryGetFeatureValue(CommonUsages.isTracked, out tracked) && tracked) {
                Vector3 p;
                Quaternion r;
                if (ReadPose(candidate, out p, out r)) {
                    position = p;
                    rotation = r;
                } else {
                    // Tracked but with an unreadable pose counts as untracked, and the stored pose
                    // is kept.
                    tracked = false;
                }
            }
            return true;
        }

        static bool ReadPose(InputDevice device, out Vector3 position, out Quaternion rotation) {
            position = Vector3.zero;
            rotation = Quaternion.identity;
            // Short-circuits: the result is false if the device is invalid or either feature
            // cannot be read.
            return device.isValid &&
                   device.TryGetFeatureValue(CommonUsages.devicePosition, out position) &&
                   device.TryGetFeatureValue(CommonUsages.deviceRotation, out rotation);
        }

        static bool HasTrigger(InputDevice device) {
            bool result;
            if (s_hasTrigger.TryGetValue(device, out result)) {
                return result;
            }
            result = false;
            if (device.TryGetFeatureUsages(s_usages)) {
                foreach (InputFeatureUsage usage in s_usages) {
                    // Usages are matched by name against the trigger usage.
                    if (usage.name == CommonUsages.trigger.name) {
                        result = true;
                        break;
                    }
                }
            }

            s_hasTrigger[device] = result;
            return result;
        }

        static bool PointingRight() {
            // The inequality acts as an XOR. For example, pointer=left (false) with swaphands=1
            // (true) gives true, so the right hand points.
            bool right = HandsConfig.PointerRight != HandsConfig.SwapHands;
            if (s_fake) {
                return right;
            }

            // The configured hand wins whenever it is connected; otherwise the other hand
            // stands in.
            bool pointerConnected = right ? s_rightConnected : s_leftConnected;
            bool otherConnected = right ? s_leftConnected : s_rightConnected;
            // For example, if right is configured but only the left hand is connected, the left
            // hand points. With neither connected, the configured hand is kept.
            if (!pointerConnected && otherConnected) {
                return !right;
            }
            return right;
        }
    }
}
