/*
 * Ties the pointer to the game's HUD and raycast settings. AimRay stores the game's ray length and
 * hit mask for the pointer code. HudCrosshair hides the game's crosshair through a CanvasGroup
 * while the wands are in play. Highlight marks the current frame, so Highlighted stays true for
 * that frame only.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using Object = UnityEngine.Object;

namespace StereoFix {
    public static partial class Hands {
        static CanvasGroup s_hudGroup;
        static bool s_loggedHud;

        public static bool Highlighted {
            get { return s_highlightFrame == Time.frameCount; }
        }

        public static void AimRay(float distance, LayerMask ignoreMask) {
            s_rayDistance = distance;
            // The game passes layers to ignore, and inverting them gives the layers to hit. For
            // example, ignoring only value 4 leaves every bit set except bit 2.
            s_rayMask = ~ignoreMask.value;
        }

        public static void HudCrosshair(Behaviour manager, Behaviour image, Behaviour animator) {
            if (image == null) {
                return;
            }

            // A destroyed Unity object compares equal to null, so the group is looked up again
            // when the crosshair's object is gone or replaced.
            if (s_hudGroup == null || s_hudGroup.gameObject != image.gameObject) {
                s_hudGroup = image.GetComponent<CanvasGroup>();
                if (s_hudGroup == null) {
                    s_hudGroup = image.gameObject.AddComponent<CanvasGroup>();
                }
                StereoCamera.LogOnce(ref s_loggedHud,
                    "[StereoFix] hands: HUD crosshair on " + image.gameObject.name +
                    " is hidden while the wands are in play");
            }

            // The alpha is written only when it changes.
            float alpha = Active && !HandsConfig.HudCrosshair && Ready() ? 0f : 1f;
            if (s_hudGroup.alpha != alpha) {
                s_hudGroup.alpha = alpha;
            }
        }

        public static void Highlight() {
            s_highlightFrame = Time.frameCount;
        }
    }
}
