/*
 * Turns the pointing wand's tracked pose into a world-space aim ray, and into a carry direction
 * for the body. AimOrigin and AimForward fall back to the transform's own position and forward
 * whenever Aim returns false, so callers keep the game's usual ray when the mode is off, the
 * pointing hand is untracked or another camera asks. Aim and CarryForward both call EnsureFrame
 * first, so they read this frame's device state. Both then pass the pose through ToWorld, which
 * depends on the camera that Tick stored. Report logs changes in which hands are connected,
 * starting a few seconds after its first call.
 */
using System;
using UnityEngine;
using UnityEngine.XR;
using Object = UnityEngine.Object;

namespace StereoFix {
    public static partial class Hands {
        /// <summary>
        /// Counts the Aim calls that got past the tracking check. TakeAimCalls reads this count and
        /// sets it back to zero.
        /// </summary>
        static int s_aimCalls;
        /// <summary>
        /// Set by Tick each frame. Aim answers only for this exact transform, and ToWorld uses its
        /// parent as tracking space.
        /// </summary>
        static Transform s_camera;
        static Transform s_body;

        public static Vector3 AimOrigin(Transform transform) {
            Vector3 origin, forward;
            return Aim(transform, out origin, out forward) ? origin : transform.position;
        }

        public static Vector3 AimForward(Transform transform) {
            Vector3 origin, forward;
            return Aim(transform, out origin, out forward) ? forward : transform.forward;
        }

        // The body's walking direction turned toward the pointing wand, at most CarryYaw
        // degrees off the body's forward.
        public static Vector3 CarryForward(Transform body) {
            Vector3 bodyForward = body != null ? body.forward : Vector3.forward;
            // Without carryhand, with the mode off, or before Tick has supplied a camera, the body
            // keeps its own forward.
            if (!HandsConfig.CarryHand || !HandsConfig.Enabled || s_camera == null) {
                return bodyForward;
            }

            EnsureFrame();
            if (!Aiming) {
                return bodyForward;
            }

            // Uses the poses stored by EnsureFrame without AimTilt, so aimpitch does not change
            // the walking direction.
            bool right = PointingRight();
            Vector3 position;
            Quaternion rotation;
            if (s_fake) {
                FakePose(out position, out rotation);
            } else {
                position = right ? s_rightPosition : s_leftPosition;
                rotation = right ? s_rightRotation : s_leftRotation;
            }

            Vector3 origin;
            Quaternion orientation;
            ToWorld(position, rotation, out origin, out orientation);
            Vector3 wand = orientation * Vector3.forward;
            // Flattened onto the horizontal plane. A wand pointing almost straight up or down has
            // a horizontal length under 0.01 (squared length under 1e-4), and then the body's
            // forward is kept.
            wand.y = 0f;
            if (wand.sqrMagnitude < 1e-4f) {
                return bodyForward;
            }
            wand.Normalize();

            Vector3 head = bodyForward;
            head.y = 0f;
            // Parse clamps CarryYaw to 0..180, so 180 removes the limit and the flattened wand
            // direction is used as it is.
            if (HandsConfig.CarryYaw >= 180f || head.sqrMagnitude < 1e-4f) {
                return wand;
            }
            head.Normalize();
            // Signed yaw from the body to the wand about world up. Example with CarryYaw 90 and an
            // offset of +120: the offset is past the limit, so the result is the body's forward
            // turned +90 about up.
            float offset = Vector3.SignedAngle(head, wand, Vector3.up);
            if (Mathf.Abs(offset) <= HandsConfig.CarryYaw) {
                return wand;
            }
            return Quaternion.AngleAxis(Mathf.Sign(offset) * HandsConfig.CarryYaw, Vector3.up) * head;
        }

        // The pointing wand's ray, only for the camera the hands were ticked with.
        static bool Aim(Transform transform, out Vector3 position, out Vector3 forward) {
            position = Vector3.zero;
            forward = Vector3.forward;
            // Only the camera passed to Tick gets the wand ray. Any other transform, including
            // null, returns false so the caller uses its own ray.
            if (transform == null || transform != s_camera || !HandsConfig.Enabled) {
                return false;
            }

            EnsureFrame();
            if (!Aiming) {
                return false;
            }
            s_aimCalls++;

            bool right = PointingRight();
            Vector3 origin;
            Quaternion rotation;
            if (s_fake) {
                FakePose(out origin, out rotation);
            } else {
                origin = right ? s_rightPosition : s_leftPosition;
                // Unlike CarryForward, the aim ray gets the aimpitch tilt.
                rotation = AimTilt(right ? s_rightRotation : s_leftRotation);
            }

            Quaternion world;
            ToWorld(origin, rotation, out position, out world);
            forward = world * Vector3.forward;
            return true;
        }

        /// <summary>
        /// An aimpitch of zero leaves the device rotation untouched. The default of 45 pitches the
        /// ray 45° about the wand's own x axis.
        /// </summary>
        static Quaternion AimTilt(Quaternion deviceRotation) {
            // Tilt in device space so the wand's ray can be pitched to taste.
            return HandsConfig.AimPitch != 0f
                ? deviceRotation * Quaternion.Euler(HandsConfig.AimPitch, 0f, 0f)
                : deviceRotation;
        }

        // Device pose → world: head yaw compensation first, then the game's pitch, both
        // hinged at the eye, then the camera's parent.
        static void ToWorld(Vector3 trackingPosition, Quaternion trackingRotation,
            out Vector3 position, out Quaternion rotation) {
            // The eye's position in tracking space. It becomes the hinge for both rotations.
            Vector3 eyeLocal = InputTracking.GetLocalPosition(XRNode.CenterEye);
            Quaternion compensation = LookFix.Active && LookFix.HeadYaw
                ? Quaternion.AngleAxis(-LookFix.TransferredYaw, Vector3.up)
                : Quaternion.identity;

            Quaternion pitch = LookFix.Active && LookFix.Pitch
                ? LookFix.GameRotation
                : Quaternion.identity;

            // Rotating about the eye instead of the tracking origin keeps the eye itself fixed. A
            // point p maps to hinge + pitch·(compensation·p − hinge), so when p is at the eye,
            // compensation·p equals the hinge and the point does not move.
            Vector3 hinge = compensation * eyeLocal;
            Vector3 local = hinge + pitch * (compensation * trackingPosition - hinge);
            // Applies the same rotations in the same order as the position, so the ray's direction
            // stays consistent with its origin.
            Quaternion device = pitch * compensation * trackingRotation;

            // With no camera or no parent, the tracking-space result is used directly as the world
            // pose.
            Transform parent = s_camera != null ? s_camera.parent : null;
            if (parent == null) {
                position = local;
                rotation = device;
            } else {
                position = parent.TransformPoint(local);
                rotation = parent.rotation * device;
            }
        }

        // A pretend hand beside the head (fakehand > 0, see HandsConfig), so the projection
        // can be checked with no controller connected.
        static void FakePose(out Vector3 position, out Quaternion rotation) {
            // The offset is in head space: 0.2 along the head's x, −0.3 along its y and 0.35 along
            // its z. The hand is pitched 10° about the head's x.
            Vector3 eye = InputTracking.GetLocalPosition(XRNode.CenterEye);
            Quaternion head = InputTracking.GetLocalRotation(XRNode.CenterEye);
            position = eye + head * FakeHandOffset;
            rotation = head * Quaternion.Euler(10f, 0f, 0f);
        }

        // One line per change of which hands are connected, starting a few seconds in.
        static void Report() {
            // The first call only schedules the first report ReportDelaySeconds ahead, in real
            // time.
            if (s_reportAt < 0f) {
                s_reportAt = Time.realtimeSinceStartup + ReportDelaySeconds;
                return;
            }
            if (Time.realtimeSinceStartup < s_reportAt) {
                return;
            }
            // A bit mask of left (1), right (2) and fake (4). For example, only the right hand
            // gives 2. s_reported starts at −1, so the first report after the delay always logs.
            int state = (s_leftConnected ? 1 : 0) | (s_rightConnected ? 2 : 0) | (s_fake ? 4 : 0);
            if (state == s_reported) {
                return;
            }
            s_reported = state;

            // The shared lists are filled here only for the counts in the log line.
            InputDevices.GetDevices(s_devices);
            InputTracking.GetNodeStates(s_nodes);
            string found = " (" + s_devices.Count + " input devices, " + s_nodes.Count +
                " nodes, " + s_ignored + " hand devices without Trigger ignored)";
            Debug.Log("[StereoFix] hands: left=" + (s_leftConnected ? s_leftDevice.name : "none") +
                " right=" + (s_rightConnected ? s_rightDevice.name : "none") + (s_fake ? " (fakehand)" : string.Empty) + found);
        }
    }
}
