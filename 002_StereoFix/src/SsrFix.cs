/*
 * Draws a full-screen quad from source into dest for screen-space reflections. Each vertex carries
 * its frustum corner ray in texcoord 1, so the shader gets an interpolated view ray for each
 * pixel. The rays come from the active eye's matrices during a per-eye render, and from the
 * camera's field of view and aspect otherwise.
 */
using UnityEngine;

namespace StereoFix
{
    // Screen-space reflection corner rays. While an eye is rendering they come
    // from that eye's own projection and view matrices; otherwise from the
    // camera's field of view and aspect, as before.
    public static class SsrFix
    {
        static bool s_logged;

        public static void RaycastCornerBlit(Camera camera, RenderTexture source, RenderTexture dest, Material mat)
        {
            Vector3 topLeft, topRight, bottomRight, bottomLeft;
            // Both paths scale the rays by the far clip distance, so the corners reach the far
            // plane's depth.
            float far = camera.farClipPlane;
            if (StereoCamera.IsRenderingEye(camera))
            {
                StereoCamera.LogOnce(ref s_logged, "SSR: per-eye corner rays");
                Matrix4x4 proj = camera.GetStereoProjectionMatrix(StereoCamera.ActiveEye(camera));
                Matrix4x4 c2w = StereoCamera.CameraToWorldMatrix(camera);
                // NDC (-1, 1) is the top-left corner and (1, -1) the bottom-right.
                topLeft = EyeCornerRay(proj, c2w, -1f, 1f) * far;
                topRight = EyeCornerRay(proj, c2w, 1f, 1f) * far;
                bottomRight = EyeCornerRay(proj, c2w, 1f, -1f) * far;
                bottomLeft = EyeCornerRay(proj, c2w, -1f, -1f) * far;
            }
            else
            {
                // The original mono geometry.
                float halfFov = camera.fieldOfView * 0.5f;
                // For example, a field of view of 60 gives tan 30° = 0.577, and an aspect of 16/9
                // makes the right vector about 1.026 long.
                Vector3 right = camera.transform.right * Mathf.Tan(halfFov * Mathf.Deg2Rad) * camera.aspect;
                Vector3 up = camera.transform.up * Mathf.Tan(halfFov * Mathf.Deg2Rad);
                Vector3 forward = camera.transform.forward;
                topLeft = MonoCornerRay(forward - right + up, far);
                topRight = MonoCornerRay(forward + right + up, far);
                bottomRight = MonoCornerRay(forward + right - up, far);
                bottomLeft = MonoCornerRay(forward - right - up, far);
            }

            // GL.LoadOrtho maps 0 to 1 onto the viewport. The vertices run from the bottom-left
            // anticlockwise, with texcoord 0 as the matching UV.
            RenderTexture.active = dest;
            mat.SetTexture("_MainTex", source);
            GL.PushMatrix();
            GL.LoadOrtho();
            mat.SetPass(0);
            GL.Begin(GL.QUADS);
            GL.MultiTexCoord2(0, 0f, 0f);
            GL.MultiTexCoord(1, bottomLeft);
            GL.Vertex3(0f, 0f, 0f);
            GL.MultiTexCoord2(0, 1f, 0f);
            GL.MultiTexCoord(1, bottomRight);
            GL.Vertex3(1f, 0f, 0f);
            GL.MultiTexCoord2(0, 1f, 1f);
            GL.MultiTexCoord(1, topRight);
            GL.Vertex3(1f, 1f, 0f);
            GL.MultiTexCoord2(0, 0f, 1f);
            GL.MultiTexCoord(1, topLeft);
            GL.Vertex3(0f, 1f, 0f);
            GL.End();
            GL.PopMatrix();
        }

        static Vector3 MonoCornerRay(Vector3 v, float far)
        {
            // The length is stored before normalising and multiplied back in, so the result equals
            // v * far.
            float scale = v.magnitude * far;
            v.Normalize();
            return v * scale;
        }

        // Inverse of the eye projection: the ray through NDC (ndcX, ndcY), in
        // world space, at unit camera-space depth.
        static Vector3 EyeCornerRay(Matrix4x4 projection, Matrix4x4 cameraToWorld, float ndcX, float ndcY)
        {
            // With camera space looking down -Z at depth 1, NDC x = m00 * x - m02, so x = (ndcX +
            // m02) / m00. Off-axis eye projections have a non-zero m02, which a symmetric fov
            // formula would drop.
            float cx = (ndcX + projection.m02) / projection.m00;
            float cy = (ndcY + projection.m12) / projection.m11;
            // MultiplyVector ignores translation, so the result is a direction in world space.
            return cameraToWorld.MultiplyVector(new Vector3(cx, cy, -1f));
        }
    }
}
