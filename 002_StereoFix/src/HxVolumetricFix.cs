/*
 * Decides where volumetric light beams are built when a camera renders in multi-pass stereo. The
 * mode comes from Capture.Mode(2). Mode 0 builds once at cull and lets both eyes share the result;
 * any other mode rebuilds in OnPreRender, and mode 2 also turns off in-beam shadows for lights
 * that aren't cached. BuildInPreCull and BuildInPreRender return whether to build at that point.
 * Shadow-caster draws made while an eye renders are held back from the left eye, dropped from the
 * right, and issued at the start of the next BuildInPreCull.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace StereoFix
{
    // Volumetric lights under stereo: in multi-pass the beams are built once at cull time
    // (mode 0) or per eye in OnPreRender, and shadow-caster draws issued while an eye renders
    // are deferred to the next cull so they are drawn once.
    public static class HxVolumetricFix
    {
        private static bool s_logged;
        private static bool s_loggedMono;
        private static bool s_loggedBeams;

        /// <summary>
        /// 0 builds at cull time, 1 builds per eye only, and 2 builds per eye and limits in-beam
        /// shadows.
        /// </summary>
        private static int Mode() => Capture.Mode(2);

        // The authored shadow setting of each light, so it can be restored when the light
        // becomes cached.
        private static readonly Dictionary<HxVolumetricLight, bool> s_authoredShadows = new Dictionary<HxVolumetricLight, bool>();

        /// <summary>
        /// Filled only by left-eye draws and emptied by FlushDeferredDraws.
        /// </summary>
        private static readonly List<DeferredDraw> s_deferred = new List<DeferredDraw>();

        public static bool BuildInPreCull(Camera camera)
        {
            // Runs on every cull, before the multi-pass test, so draws held from the last frame go
            // out even if stereo mode has since changed.
            FlushDeferredDraws();
            if (!StereoCamera.IsMultiPass(camera))
            {
                return true;
            }

            int mode = Mode();
            if (mode == 2)
            {
                DisableInBeamShadows();
            }

            if (mode == 0)
            {
                StereoCamera.LogOnce(ref s_logged, "HxVolumetricCamera: building once at cull time, shared by both eyes");
                return true;
            }

            // False tells the caller to skip the cull-time build and leave it to BuildInPreRender.
            return false;
        }

        // In-beam shadows stay on only for lights that are cached.
        private static void DisableInBeamShadows()
        {
            foreach (HxVolumetricLight light in HxVolumetricCamera.AllVolumetricLight)
            {
                if (light == null)
                {
                    continue;
                }

                if (!s_authoredShadows.TryGetValue(light, out bool authored))
                {
                    authored = light.Shadows;
                    s_authoredShadows.Add(light, authored);
                }

                // Authored on and cached keeps shadows; authored on and uncached turns them off;
                // authored off always stays off.
                bool wanted = authored && HxVolumetricCamera.IsLightCached(light.LightSafe());
                if (light.Shadows != wanted)
                {
                    light.Shadows = wanted;
                    StereoCamera.LogOnce(ref s_loggedBeams,
                        "HxVolumetricCamera: in-beam shadows off for uncached lights so their beams draw per eye");
                }
            }
        }

        public static bool BuildInPreRender(Camera camera)
        {
            if (!StereoCamera.IsMultiPass(camera) || Mode() == 0)
            {
                return false;
            }

            // Mono still returns true, building with mono matrices instead of skipping the build.
            if (!StereoCamera.IsRenderingEye(camera))
            {
                StereoCamera.LogOnce(ref s_loggedMono, "HxVolumetricCamera: stereoActiveEye is Mono in OnPreRender; building with mono matrices");
                return true;
            }

            StereoCamera.LogOnce(ref s_logged, "HxVolumetricCamera: rebuilding per eye in OnPreRender");
            return true;
        }

        // In multi-pass a camera targeting both eyes reports the eye it is rendering.
        public static UnityEngine.StereoTargetEyeMask StereoTargetEye(Camera camera)
        {
            // Both in multi-pass maps to the active eye: Right gives Right, and anything else,
            // including Mono, gives Left. Both in single pass stays Both, and other masks pass
            // through.
            StereoTargetEyeMask mask = camera.stereoTargetEye;
            if (mask == StereoTargetEyeMask.Both)
            {
                return StereoCamera.IsMultiPass(camera)
                    ? (camera.stereoActiveEye != Camera.MonoOrStereoscopicEye.Right
                        ? StereoTargetEyeMask.Left
                        : StereoTargetEyeMask.Right)
                    : StereoTargetEyeMask.Both;
            }

            return mask;
        }

        /// <summary>
        /// 0 whenever stereo is on; otherwise the camera's own separation.
        /// </summary>
        public static float StereoSeparation(Camera camera)
        {
            if (camera != null && camera.stereoEnabled)
            {
                return 0f;
            }

            return camera.stereoSeparation;
        }

        /// <summary>
        /// Draws at unit scale and maps the bool to On or Off before passing to the matrix version.
        /// </summary>
        public static void DrawShadowCasterTRS(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, bool castShadows)
        {
            DrawShadowCasterMatrix(
                mesh,
                Matrix4x4.TRS(position, rotation, Vector3.one),
                material,
                layer,
                camera,
                submeshIndex,
                properties,
                castShadows ? ShadowCastingMode.On : ShadowCastingMode.Off);
        }

        // While an eye renders, the left eye's draws are kept for the next cull and the
        // right eye's are dropped, so each caster is drawn once.
        public static void DrawShadowCasterMatrix(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties, ShadowCastingMode castShadows)
        {
            // Outside eye rendering, the draw is issued at once.
            if (camera != null && StereoCamera.IsRenderingEye(camera))
            {
                if (StereoCamera.ActiveEye(camera) == Camera.StereoscopicEye.Left)
                {
                    s_deferred.Add(new DeferredDraw
                    {
                        Mesh = mesh,
                        Matrix = matrix,
                        Material = material,
                        Layer = layer,
                        Camera = camera,
                        SubmeshIndex = submeshIndex,
                        Properties = properties,
                        CastShadows = castShadows,
                    });
                }

                // Right-eye calls fall through to here and are dropped; the left eye's copy stands
                // for both.
                return;
            }

            Graphics.DrawMesh(mesh, matrix, material, layer, camera, submeshIndex, properties, castShadows);
        }

        private static void FlushDeferredDraws()
        {
            for (int i = 0; i < s_deferred.Count; i++)
            {
                DeferredDraw draw = s_deferred[i];
                // Replayed with the same camera argument that was given to the deferred call.
                Graphics.DrawMesh(draw.Mesh, draw.Matrix, draw.Material, draw.Layer, draw.Camera, draw.SubmeshIndex, draw.Properties, draw.CastShadows);
            }

            s_deferred.Clear();
        }

        private struct DeferredDraw
        {
            public Mesh Mesh;
            public Matrix4x4 Matrix;
            public Material Material;
            public int Layer;
            public Camera Camera;
            public int SubmeshIndex;
            public MaterialPropertyBlock Properties;
            public ShadowCastingMode CastShadows;
        }
    }
}
