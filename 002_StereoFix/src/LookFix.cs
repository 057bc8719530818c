using System;
using System.IO;
using System.Globalization;
using UnityEngine;
using UnityEngine.XR;

namespace StereoFix {
    /// <summary>
    /// Composes the camera pose from the headset's tracked pose and the game's own pitch,
    /// and carries the headset's yaw over to the player's walking direction.
    /// </summary>
    public static class LookFix {
        const string FileName = "StereoFix.look.txt";

        /// <summary>Whether the game's pitch is applied. Read from the config file.</summary>
        public static bool Pitch = true;

        /// <summary>Whether the head yaw is carried over to the body. Read from the config file.</summary>
        public static bool HeadYaw = true;

        /// <summary>Whether look is currently managed rather than left to the game.</summary>
        public static bool Active {
            get { return s_active; }
        }

        /// <summary>
        /// The rotation the game has set on the camera, and the same value GetLocalRotation
        /// reports back to its own code.
        /// </summary>
        public static Quaternion GameRotation {
            get { return s_gameRotation; }
        }

        /// <summary>The yaw accumulated so far, in degrees.</summary>
        public static float TransferredYaw {
            get { return s_transferred; }
        }

        static Transform s_camera;
        static Transform s_body;
        static Camera s_cameraComponent;
        static bool s_active;
        static bool s_callbackRegistered;
        // The rotation the game has written into the camera.
        static Quaternion s_gameRotation = Quaternion.identity;
        // The headset's last yaw, whether it has been read yet, and the frame of the last vault.
        static float s_lastYaw;
        static int s_vaultFrame = -1;
        static bool s_haveYaw;
        static float s_transferred;
        // Whether the last frame was a vault, so that the frame after a vault realigns.
        static bool s_wasVaulting;

        // A yaw change this large and this fast between two frames is treated as a recentre.
        const float JumpDegreesPerSecond = 1200f;
        const float JumpDegrees = 15f;

        /// <summary>
        /// Treated as a recentre only when both limits are passed. At 90 fps (0.011 s), a 20-degree
        /// step is about 1800 deg/s and counts. The same 20 degrees over 0.1 s is 200 deg/s and
        /// does not. The 0.0001 floor keeps a zero frame time from dividing by zero.
        /// </summary>
        static bool Jumped(float delta) {
            delta = Mathf.Abs(delta);
            return delta >= JumpDegrees && delta / Mathf.Max(Time.unscaledDeltaTime, 0.0001f) > JumpDegreesPerSecond;
        }

        /// <summary>
        /// Per-frame driver. Polls the config file and activates or deactivates.
        /// </summary>
        public static void Tick(Transform camera, Transform body) {
            // Polled first, so a config change that deactivates is followed in this same call by
            // reactivation under the new flags.
            PollConfig();
            if (camera != s_camera) {
                // Deactivate before swapping references, so the old camera gets the game's
                // rotation back and its automatic tracking restored.
                Deactivate();
                s_camera = camera;
                s_body = body;
                s_cameraComponent = camera != null ? camera.GetComponent<Camera>() : null;
            } else {
                s_body = body;
            }

            // With both Pitch and HeadYaw off there is nothing to compose, so the game keeps the
            // camera.
            bool shouldBeActive = s_camera != null
                && s_cameraComponent != null
                && XRSettings.enabled
                && XRSettings.isDeviceActive
                && (Pitch || HeadYaw);

            if (shouldBeActive && !s_active) {
                Activate();
            } else if (!shouldBeActive && s_active) {
                Deactivate();
            }
        }

        /// <summary>
        /// Reads a transform's local rotation; for the managed camera this is the rotation
        /// the game last set rather than the composed pose.
        /// </summary>
        public static Quaternion GetLocalRotation(Transform transform) {
            // Other transforms, and the camera while inactive, pass straight through.
            if (!s_active || transform != s_camera) {
                return transform.localRotation;
            }
            return s_gameRotation;
        }

        /// <summary>
        /// Sets a transform's local rotation; for the managed camera the value is kept and
        /// composed with the headset pose before rendering.
        /// </summary>
        public static void SetLocalRotation(Transform transform, Quaternion rotation) {
            // While active, a direct write would be overwritten in OnBeforeRender, so the value is
            // kept and composed as the pitch instead.
            if (s_active && transform == s_camera) {
                s_gameRotation = rotation;
                return;
            }
            transform.localRotation = rotation;
        }

        static void Activate() {
            s_active = true;
            // The game's rotation from before activation is not read; identity is used until the
            // game sets one again.
            s_gameRotation = Quaternion.identity;
            s_haveYaw = false;
            // The body keeps its rotation while the count restarts at zero, so the first yaw
            // reading realigns it.
            s_transferred = 0f;
            // The pose of this camera is composed in OnBeforeRender instead of Unity's own tracking.
            XRDevice.DisableAutoXRCameraTracking(s_cameraComponent, true);
            // Added once and never removed; OnBeforeRender returns early while inactive.
            if (!s_callbackRegistered) {
                s_callbackRegistered = true;
                Application.onBeforeRender += OnBeforeRender;
            }
            Debug.Log("[StereoFix] look: camera pose composed (pitch=" + (Pitch ? 1 : 0)
                + " headyaw=" + (HeadYaw ? 1 : 0) + ")");
        }

        static void Deactivate() {
            if (!s_active) {
                return;
            }
            s_active = false;
            if (s_cameraComponent != null) {
                XRDevice.DisableAutoXRCameraTracking(s_cameraComponent, false);
            }
            if (s_camera != null) {
                // Leaves the camera at the game's own rotation; the yaw already turned into the
                // body is not undone.
                s_camera.localRotation = s_gameRotation;
            }
        }

        /// <summary>
        /// Before the frame is rendered, writes the composed pose onto the camera.
        /// </summary>
        static void OnBeforeRender() {
            if (!s_active || s_camera == null) {
                return;
            }

            Quaternion head = InputTracking.GetLocalRotation(XRNode.CenterEye);
            Vector3 headPosition = InputTracking.GetLocalPosition(XRNode.CenterEye);

            if (HeadYaw && s_body != null) {
                Vector3 forward = head * Vector3.forward;
                forward.y = 0f;
                // The horizontal part must be longer than 0.2, so yaw is skipped when looking more
                // than about 78 degrees up or down, where it is unstable.
                if (forward.sqrMagnitude > 0.04f) {
                    // 0 degrees faces +z and 90 faces +x.
                    float yaw = Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg;
                    // On the first reading, during a vault or after a recentre nothing is
                    // carried over; the body is realigned to the view instead.
                    bool first = !s_haveYaw;
                    bool vaulting = s_vaultFrame == Time.frameCount;
                    bool recentred = !first && Jumped(Mathf.DeltaAngle(s_lastYaw, yaw));
                    if (!first && !vaulting && !recentred) {
                        // DeltaAngle keeps the step within -180..180: from 179 to -179 the step is
                        // 2, not -358.
                        float step = Mathf.DeltaAngle(s_lastYaw, yaw);
                        if (step != 0f) {
                            s_body.localRotation *= Quaternion.AngleAxis(step, Vector3.up);
                            // Kept in 0..360 so AlignBodyToView compares like with like.
                            s_transferred = Mathf.Repeat(s_transferred + step, 360f);
                        }
                    }
                    // Stored before the realignments below, because AlignBodyToView requires
                    // s_haveYaw and reads s_lastYaw.
                    s_lastYaw = yaw;
                    s_haveYaw = true;
                    if (first) {
                        AlignBodyToView("the camera was taken over");
                    } else if (recentred) {
                        AlignBodyToView("the headset recentred");
                    } else if (s_wasVaulting && !vaulting) {
                        AlignBodyToView("after a vault");
                    }
                    s_wasVaulting = vaulting;
                }
            }

            // The body already carries this yaw, so it is taken back out of the head pose to keep
            // the view from turning twice.
            Quaternion headYaw = HeadYaw
                ? Quaternion.AngleAxis(-s_transferred, Vector3.up)
                : Quaternion.identity;
            Quaternion pitch = Pitch ? s_gameRotation : Quaternion.identity;

            // The game's rotation is applied outermost, in the camera's parent space, on top of
            // the yaw-corrected head pose.
            s_camera.localRotation = pitch * headYaw * head;
            // Rotated by the same correction so the position stays consistent with the rotation.
            s_camera.localPosition = headYaw * headPosition;
        }

        /// <summary>Snap-turn request: the whole rig rotates, not just the camera child.</summary>
        public static void SnapTurn(Transform body, float degrees) {
            if (body == null || degrees == 0f) {
                return;
            }
            // Only the body turns and s_transferred is unchanged, so the view turns with the rig.
            body.localRotation *= Quaternion.AngleAxis(degrees, Vector3.up);
        }

        /// <summary>
        /// Turns the walking direction by whatever the carried-over yaw lags behind the view.
        /// </summary>
        public static void AlignBodyToView(string why) {
            if (!s_active || !HeadYaw || s_body == null || !s_haveYaw) {
                return;
            }
            // Example: transferred 350 and view 10 gives a delta of 20; transferred becomes
            // Repeat(370, 360) = 10.
            float delta = Mathf.DeltaAngle(s_transferred, s_lastYaw);
            // Differences under 0.01 degrees are ignored, and only turns of 1 degree or more are
            // logged.
            if (Mathf.Abs(delta) < 0.01f) {
                return;
            }
            s_body.localRotation *= Quaternion.AngleAxis(delta, Vector3.up);
            s_transferred = Mathf.Repeat(s_transferred + delta, 360f);
            if (Mathf.Abs(delta) >= 1f) {
                Debug.Log("[StereoFix] look: walking direction turned " + delta.ToString("F1")
                    + " deg to match the view (" + why + ")");
            }
        }

        /// <summary>Marks the current frame as part of a vault.</summary>
        public static void MarkVaulting() {
            // Only the frame it is called in counts, so it has to be called on every frame of the
            // vault before rendering.
            s_vaultFrame = Time.frameCount;
        }

        static DateTime s_configStamp = DateTime.MinValue;
        static float s_nextConfigPoll = float.NegativeInfinity;

        static string s_configPath;

        static void PollConfig() {
            if (Time.realtimeSinceStartup < s_nextConfigPoll) {
                return;
            }
            // At most once per second of real time, unaffected by time scale.
            s_nextConfigPoll = Time.realtimeSinceStartup + 1f;
            try {
                if (s_configPath == null) {
                    s_configPath = Path.Combine(Path.GetFullPath(
                        Path.Combine(Application.dataPath, "..")), FileName);
                }
                // A missing file gives MinValue, which restores both defaults.
                DateTime stamp = File.Exists(s_configPath) ? File.GetLastWriteTimeUtc(s_configPath) : DateTime.MinValue;
                if (stamp == s_configStamp) {
                    return;
                }
                // The stamp is kept before the file is read.
                s_configStamp = stamp;
                bool pitch = true;
                bool headYaw = true;
                if (stamp != DateTime.MinValue) {
                    foreach (string raw in File.ReadAllLines(s_configPath)) {
                        string line = raw;
                        int comment = line.IndexOf('#');
                        if (comment >= 0) {
                            line = line.Substring(0, comment);
                        }
                        int equals = line.IndexOf('=');
                        // Lines without '=' or with an empty key are ignored.
                        if (equals <= 0) {
                            continue;
                        }
                        string key = line.Substring(0, equals).Trim().ToLowerInvariant();
                        int value;
                        if (!int.TryParse(line.Substring(equals + 1).Trim(), NumberStyles.Integer,
                                CultureInfo.InvariantCulture, out value)) {
                            // A value that is not an integer is skipped and the flag keeps its
                            // default of on.
                            continue;
                        }
                        if (key == "pitch") {
                            pitch = value != 0;
                        } else if (key == "headyaw") {
                            headYaw = value != 0;
                        }
                    }
                }
                if (pitch != Pitch || headYaw != HeadYaw) {
                    Pitch = pitch;
                    HeadYaw = headYaw;
                    // The next Tick reactivates with reset state under the new flags.
                    Deactivate();
                }
            } catch (IOException error) {
                Debug.Log("[StereoFix] look: config unreadable (" + error.Message + ")");
            }
        }
    }
}
