using System;
using UnityEngine;
using UnityEngine.XR;
using Object = UnityEngine.Object;

namespace StereoFix {
    // Hand-controller input layered over the game's own input: the pointing wand aims, and
    // the wands' sticks and buttons are added to what the game reads.
    public static partial class Hands {
        // Ids for Or(), one per button read the game asks about.
        public const int IdInteractDown = 0;
        public const int IdInteract = 1;
        public const int IdInteractUp = 2;
        public const int IdJumpDown = 3;
        public const int IdMenuDown = 4;
        public const int IdMenu = 5;
        public const int IdBack = 6;

        /// <summary>
        /// These stay as set here until AimRay is called. ~0 selects every layer.
        /// </summary>
        static float s_rayDistance = 1.4f;
        static int s_rayMask = ~0;

        /// <summary>
        /// Runs once a frame. With the mode off or no XR device active it only hides the pointer,
        /// so device, pose and input state stay as they were last frame. Camera and body are stored
        /// before EnsureFrame because Aim and CarryForward only answer for this camera.
        /// </summary>
        public static void Tick(Transform camera, Transform body) {
            HandsConfig.Poll();
            if (!HandsConfig.Enabled || !XRSettings.enabled || !XRSettings.isDeviceActive) {
                HandsPointer.Hide();
                return;
            }
            s_camera = camera;
            s_body = body;
            EnsureFrame();
            Report();
            // Only snap turning happens here. Smooth turning is added to the game's look input in
            // Look instead.
            if (HandsConfig.Turn == HandsConfig.TurnSnap && Active && body != null) {
                float degrees = HandsInput.SnapTurn();
                if (degrees != 0f) {
                    LookFix.SnapTurn(body, degrees);
                }
            }
            HandsHaptics.Tick(s_leftDevice, s_leftConnected, s_rightDevice, s_rightConnected);
            if (HandsConfig.Diag) {
                HandsDiag.Tick(camera);
            }
            HandsPointer.Tick(camera, Active && (HandsConfig.Dot || HandsConfig.Laser));
        }

        internal static float RayDistance {
            get { return s_rayDistance; }
        }

        internal static int RayMask {
            get { return s_rayMask; }
        }

        /// <summary>
        /// -1 never equals Time.frameCount, so nothing reads as highlighted before the first
        /// Highlight call.
        /// </summary>
        static int s_highlightFrame = -1;
    }
}
