using UnityEngine;

namespace StereoFix
{
    // Temporal reprojection resolve for stereo cameras.
    public static class TemporalReprojectionFix
    {
        static bool s_logged;

        // Returns true for a stereo camera, whose resolve goes through a
        // temporary render texture; false otherwise.
        public static bool ResolveThroughTemporary(Camera camera)
        {
            // A null camera counts as not stereo.
            if (camera == null || !camera.stereoEnabled)
            {
                return false;
            }
            // Logged only for the first stereo camera.
            StereoCamera.LogOnce(ref s_logged, "TemporalReprojection: stereo resolve via temporary RT + Blit");
            return true;
        }
    }
}
