using UnityEngine;
using XRSettings = UnityEngine.XR.XRSettings;

namespace StereoFix
{
    // Helpers for code that needs the View / Projection matrices of the eye
    // being rendered, plus a once-per-feature logging helper.
    public static class StereoCamera
    {
        // True for a stereo camera while XRSettings's stereo rendering mode is
        // multi-pass.
        public static bool IsMultiPass(Camera camera)
        {
            return camera != null && camera.stereoEnabled &&
                XRSettings.stereoRenderingMode == XRSettings.StereoRenderingMode.MultiPass;
        }

        // True for a stereo camera while it renders one eye, as opposed to a
        // mono render. Per-eye matrices are valid only then.
        public static bool IsRenderingEye(Camera camera)
        {
            return camera != null && camera.stereoEnabled && camera.stereoActiveEye != Camera.MonoOrStereoscopicEye.Mono;
        }

        public static Camera.StereoscopicEye ActiveEye(Camera camera)
        {
            // Anything other than Right, Mono included, maps to Left; callers check IsRenderingEye
            // before using the result.
            return camera.stereoActiveEye == Camera.MonoOrStereoscopicEye.Right
                ? Camera.StereoscopicEye.Right
                : Camera.StereoscopicEye.Left;
        }

        public static Matrix4x4 WorldToCameraMatrix(Camera camera)
        {
            return IsRenderingEye(camera) ? camera.GetStereoViewMatrix(ActiveEye(camera)) : camera.worldToCameraMatrix;
        }

        public static Matrix4x4 CameraToWorldMatrix(Camera camera)
        {
            // Inverts the eye's view matrix to get the per-eye counterpart of cameraToWorldMatrix.
            return IsRenderingEye(camera)
                ? camera.GetStereoViewMatrix(ActiveEye(camera)).inverse
                : camera.cameraToWorldMatrix;
        }

        public static Matrix4x4 ProjectionMatrix(Camera camera)
        {
            return IsRenderingEye(camera)
                ? camera.GetStereoProjectionMatrix(ActiveEye(camera))
                : camera.projectionMatrix;
        }

        /// <summary>
        /// The caller owns the flag, usually one static bool per feature, so each message appears
        /// once per process.
        /// </summary>
        internal static void LogOnce(ref bool logged, string message)
        {
            if (!logged)
            {
                logged = true;
                Debug.Log("[StereoFix] " + message);
            }
        }
    }
}
