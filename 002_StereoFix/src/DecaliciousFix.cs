using UnityEngine;

namespace StereoFix
{
    // Decalicious clears its decal list as each camera culls, so under multi-pass the right eye
    // would find it empty. This tells it to keep the list after the left eye.
    public static class DecaliciousFix
    {
        private static bool s_logged;

        // True for the left eye of a multi-pass camera that renders both eyes.
        public static bool KeepDecalsForNextEye(Camera camera)
        {
            // Single-eye cameras render once, so there is nothing to keep. Only the left eye
            // returns true; the right eye's cull clears the list as usual.
            if (!StereoCamera.IsMultiPass(camera) || camera.stereoTargetEye != StereoTargetEyeMask.Both
                || camera.stereoActiveEye != Camera.MonoOrStereoscopicEye.Left)
            {
                return false;
            }
            StereoCamera.LogOnce(ref s_logged, "Decalicious: keeping decal list for the right eye");
            return true;
        }
    }
}
