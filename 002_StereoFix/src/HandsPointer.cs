/*
 * Draws a hand pointer as a world-space line from the pose Hands.PointerPose reports and a dot
 * where a physics ray along it ends. Tick is the entry point: it records whether the pointer is
 * wanted, rebuilds the two GameObjects when the camera changes, and registers OnBeforeRender once.
 * From then on OnBeforeRender places, sizes and colours the line and dot every frame, or hides
 * them. The line and dot GameObjects are recreated per camera. The material, dot material, circle
 * texture and quad mesh are built lazily once and reused across rebuilds.
 */
using System;
using UnityEngine;

namespace StereoFix
{
    // The pointer for the hands: a line and a cursor dot in world space, on the camera's
    // layer so the camera that renders the rig draws them. Position and direction come from
    // Hands.PointerPose; the ray is cast against Hands.RayMask up to Hands.RayDistance.
    internal static class HandsPointer
    {
        /// <summary>
        /// Set as the LineRenderer's widthMultiplier, so this is the line's width in world units at
        /// both ends.
        /// </summary>
        private const float LineWidth = 0.008f;

        // The dot's size against its distance from the camera, so it holds a constant angle
        // instead of a constant size.
        private const float DotAngularSize = 0.006f;

        // The dot's scale when the ray hits nothing.
        private const float DotAirScale = 0.75f;
        // Pulled off whatever the ray hits along that surface's normal, so the dot draws in
        // front of the thing it's on instead of being coplanar with it.
        private const float DotLift = 0.005f;

        private static readonly Color LaserColor = new Color(1f, 0.55f, 0.1f, 0.85f);
        private static readonly Color DotColor = new Color(1f, 0.6f, 0.15f, 0.95f);
        /// <summary>
        /// Dot colour when the ray hits something and Hands.Highlighted is true.
        /// </summary>
        private static readonly Color HighlightColor = new Color(1f, 0.9f, 0.55f, 1f);
        // Same tone as the dot, faded: used when the ray hits nothing.
        private static readonly Color AirColor = new Color(1f, 0.6f, 0.15f, 0.3f);

        /// <summary>
        /// One block reused every frame. OnBeforeRender reads the renderer's current block into it
        /// before changing the colour, so other per-renderer values it holds are kept.
        /// </summary>
        private static readonly MaterialPropertyBlock s_block = new MaterialPropertyBlock();
        private static readonly int ColorId = Shader.PropertyToID("_Color");

        // Tried in order; the first one found is used.
        private static readonly string[] ShaderCandidates =
        {
            "Sprites/Default",
            "UI/Default",
            "Hidden/Internal-Colored",
            "Legacy Shaders/Diffuse",
        };

        /// <summary>
        /// Its GameObject layer is copied onto the line and dot. A different transform passed to
        /// Tick destroys both so they are rebuilt on the new layer.
        /// </summary>
        private static Transform s_camera;
        private static LineRenderer s_line;
        private static MeshRenderer s_dot;
        private static Transform s_dotTransform;
        /// <summary>
        /// Shared by the line, and copied to make the dot's material; like the three fields below
        /// it, it outlives Destroy and is reused by later Builds.
        /// </summary>
        private static Material s_material;
        private static Material s_dotMaterial;
        private static Texture2D s_circle;
        private static Mesh s_quad;

        /// <summary>
        /// Last value passed to Tick; OnBeforeRender checks it each frame and hides the pointer
        /// when it is false.
        /// </summary>
        private static bool s_wanted;
        /// <summary>
        /// Guards the += on Application.onBeforeRender so the handler is added only once, however
        /// often Tick runs.
        /// </summary>
        private static bool s_registered;

        private static bool s_loggedLayer;
        private static bool s_loggedShader;
        /// <summary>
        /// Real time before which the diagnostic line is skipped, keeping that log to at most once
        /// a second.
        /// </summary>
        private static float s_nextLog;

        // The line and dot are placed from Application.onBeforeRender, which runs once per
        // frame before rendering starts.
        public static void Tick(Transform camera, bool wanted)
        {
            // Stored before anything else so the per-frame handler sees a false at once, even
            // though the objects are only disabled here, not destroyed.
            s_wanted = wanted;
            if (!wanted)
            {
                Hide();
                return;
            }

            // On the first call s_camera is null, so this branch runs and Destroy finds nothing to
            // remove; Build then creates the objects for this camera.
            if (camera != s_camera)
            {
                s_camera = camera;
                Destroy();
            }

            // Also catches objects Unity has destroyed elsewhere, since a destroyed component
            // compares equal to null.
            if (s_line == null || s_dot == null)
            {
                Build();
            }

            if (!s_registered)
            {
                s_registered = true;
                Application.onBeforeRender += OnBeforeRender;
            }
        }

        public static void Hide()
        {
            s_wanted = false;
            if (s_line != null)
            {
                s_line.enabled = false;
            }

            if (s_dot != null)
            {
                s_dot.enabled = false;
            }
        }

        private static void OnBeforeRender()
        {
            // Any missing object, a closed wish, a lost camera or an open menu hides both pieces
            // for this frame rather than leaving them at last frame's place.
            if (!s_wanted || s_line == null || s_dot == null || s_camera == null || MenuFix.MenuOpen)
            {
                Hide();
                return;
            }

            if (!Hands.PointerPose(out Vector3 origin, out Quaternion orientation))
            {
                Hide();
                return;
            }

            Vector3 forward = orientation * Vector3.forward;
            // With HandsConfig.FakeHand at 2 or more, the ray reaches at least 8 m, e.g. a
            // RayDistance of 3 becomes 8 while 12 stays 12.
            float hitDistance = HandsConfig.FakeHand >= 2
                ? Mathf.Max(Hands.RayDistance, 8f)
                : Hands.RayDistance;
            Vector3 hitNormal = -forward;
            bool hit = Physics.Raycast(
                origin,
                forward,
                out RaycastHit hitInfo,
                hitDistance,
                Hands.RayMask,
                QueryTriggerInteraction.UseGlobal);
            if (hit)
            {
                // On a miss hitDistance keeps the full cast length, so the line and the faded dot
                // end in the air at that distance.
                hitDistance = hitInfo.distance;
                hitNormal = hitInfo.normal;
            }

            Vector3 end = origin + forward * hitDistance;

            // Read from config every frame, so toggling HandsConfig.Laser takes effect on the next
            // render.
            s_line.enabled = HandsConfig.Laser;
            if (s_line.enabled)
            {
                s_line.SetPosition(0, origin);
                s_line.SetPosition(1, end);
                s_line.startColor = LaserColor;
                s_line.endColor = LaserColor;
            }

            bool highlighted = Hands.Highlighted;
            s_dot.enabled = HandsConfig.Dot;
            if (s_dot.enabled)
            {
                // Floored at 0.3 m so the dot never shrinks below 0.006 × 0.3 = 0.0018 however
                // close the end comes to the camera.
                float distance = Mathf.Max(0.3f, Vector3.Distance(s_camera.position, end));
                // Example: a miss 2 m away gives 0.006 × 2 × 0.75 = 0.009, and a hit on a
                // highlighted object with DotHighlight 1.5 gives 0.018.
                float scale = DotAngularSize * distance * (!hit ? DotAirScale : highlighted ? HandsConfig.DotHighlight : 1f);
                // Lifted along the hit normal only on a hit; in the air there is no surface to
                // separate from.
                s_dotTransform.position = hit ? end + hitNormal * DotLift : end;
                // Quad billboarded square on at the camera.
                s_dotTransform.rotation = Quaternion.LookRotation(
                    end - s_camera.position,
                    s_camera.up);
                // The quad is 1 × 1 units, so this scale is the dot's width in world units.
                s_dotTransform.localScale = new Vector3(scale, scale, scale);
                s_dot.GetPropertyBlock(s_block);
                // A miss always uses AirColor, even if Hands.Highlighted is true; highlight only
                // changes a dot that sits on something.
                s_block.SetColor(ColorId, !hit ? AirColor : highlighted ? HighlightColor : DotColor);
                s_dot.SetPropertyBlock(s_block);
            }

            if (HandsConfig.Diag && Time.realtimeSinceStartup >= s_nextLog)
            {
                s_nextLog = Time.realtimeSinceStartup + 1f;
                Debug.Log("[StereoFix] hands aim: origin " + origin.ToString("F2") + " dir "
                          + forward.ToString("F2") + " -> " + (hit
                              ? hitInfo.collider.name + " at " + hitDistance.ToString("F2") + " m"
                              : "nothing") + (highlighted ? " (interactable)" : string.Empty)
                          + " | dot " + (s_dot.enabled ? "on" : "off")
                          + " line " + (s_line.enabled ? "on" : "off")
                          + " end " + end.ToString("F2") + " | game aim calls/s "
                          + Hands.TakeAimCalls());
            }
        }

        /// <summary>
        /// Creates the line and dot on the camera's layer. EnsureMaterial must run first because
        /// both renderers take their material from s_material.
        /// </summary>
        private static void Build()
        {
            EnsureMaterial();
            int layer = s_camera.gameObject.layer;

            GameObject lineGameObject = new GameObject("StereoFixHandLaser") { layer = layer };
            s_line = lineGameObject.AddComponent<LineRenderer>();
            s_line.useWorldSpace = true;
            s_line.positionCount = 2;
            s_line.widthMultiplier = LineWidth;
            s_line.numCapVertices = 0;
            // View alignment turns the line's flat strip toward the camera, so the 0.008 width
            // shows from any angle.
            s_line.alignment = LineAlignment.View;
            s_line.textureMode = LineTextureMode.Stretch;
            s_line.sharedMaterial = s_material;
            s_line.startColor = LaserColor;
            s_line.endColor = LaserColor;
            Configure(s_line);

            GameObject dotGameObject = new GameObject("StereoFixHandDot") { layer = layer };
            s_dotTransform = dotGameObject.transform;
            dotGameObject.AddComponent<MeshFilter>().sharedMesh = Quad();
            s_dot = dotGameObject.AddComponent<MeshRenderer>();
            // Made once from the shared material plus the circle mask; later rebuilds reuse it.
            if (s_dotMaterial == null)
            {
                s_dotMaterial = new Material(s_material);
                s_dotMaterial.hideFlags = HideFlags.HideAndDontSave;
                s_dotMaterial.mainTexture = CircleTexture();
            }

            s_dot.sharedMaterial = s_dotMaterial;
            Configure(s_dot);

            // The log checks the camera's cullingMask bit for the layer, e.g. layer 5 tests bit 1
            // << 5 = 32, to show whether this camera would draw the pointer.
            Camera camera = s_camera.GetComponent<Camera>();
            StereoCamera.LogOnce(
                ref s_loggedLayer,
                "[StereoFix] hands: laser on layer "
                + layer + " (" + LayerMask.LayerToName(layer) + "), camera draws it: "
                + (camera != null && (camera.cullingMask & (1 << layer)) != 0) + ", shader "
                + (s_material != null && s_material.shader != null ? s_material.shader.name : "none"));
        }

        /// <summary>
        /// Turns off shadows, light and reflection probes and motion vectors on both renderers.
        /// </summary>
        private static void Configure(Renderer renderer)
        {
            renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            renderer.receiveShadows = false;
            renderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
            renderer.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
            renderer.motionVectorGenerationMode = MotionVectorGenerationMode.ForceNoMotion;
        }

        /// <summary>
        /// Runs through every candidate without stopping at the first match, so the log lists each
        /// shader as found or not. Only the first one found is used.
        /// </summary>
        private static void EnsureMaterial()
        {
            if (s_material != null)
            {
                return;
            }

            Shader shader = null;
            string found = string.Empty;
            foreach (string name in ShaderCandidates)
            {
                Shader candidate = Shader.Find(name);
                found += (found.Length > 0 ? ", " : string.Empty) + name + "=" + (candidate != null ? "yes" : "no");
                if (shader == null && candidate != null)
                {
                    shader = candidate;
                }
            }

            StereoCamera.LogOnce(ref s_loggedShader, "[StereoFix] hands: laser shaders " + found);

            s_material = new Material(shader)
            {
                hideFlags = HideFlags.HideAndDontSave,
            };
            // Queue 3000 is Unity's transparent queue; the blend, cull and ZWrite settings below
            // take effect only in shaders that expose those properties.
            s_material.renderQueue = 3000;
            s_material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            s_material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            s_material.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
            s_material.SetInt("_ZWrite", 0);
            s_material.color = Color.white;
        }

        /// <summary>
        /// Builds a 64 × 64 alpha mask once and caches it in s_circle.
        /// </summary>
        private static Texture2D CircleTexture()
        {
            if (s_circle != null)
            {
                return s_circle;
            }

            const int size = 64;
            s_circle = new Texture2D(size, size, TextureFormat.ARGB32, false)
            {
                name = "StereoFixDotMask",
                hideFlags = HideFlags.HideAndDontSave,
                wrapMode = TextureWrapMode.Clamp,
                filterMode = FilterMode.Bilinear,
            };

            Color32[] pixels = new Color32[size * size];
            float half = size / 2f;
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    // The 0.5 offset measures from pixel centres, keeping the disc symmetric about
                    // the texture's middle.
                    float dx = x + 0.5f - half;
                    float dy = y + 0.5f - half;
                    // r is distance over the 32-pixel radius: a centre pixel gives r ≈ 0.02 and
                    // alpha 255, r = 0.9 gives (0.1 / 0.2) × 255 ≈ 127, and r ≥ 1 gives 0.
                    float r = Mathf.Sqrt(dx * dx + dy * dy) / half;
                    // Full disc out to 80% of the mask's radius, then a feather to the rim
                    // over the remaining 20%.
                    byte alpha = (byte)(Mathf.Clamp01((1f - r) / 0.2f) * 255f);
                    // All four channels carry the mask value, so it reads the same through colour
                    // or alpha.
                    pixels[y * size + x] = new Color32(alpha, alpha, alpha, alpha);
                }
            }

            s_circle.SetPixels32(pixels);
            // Uploads the pixels to the GPU; SetPixels32 alone leaves the texture unchanged on
            // screen.
            s_circle.Apply();
            return s_circle;
        }

        /// <summary>
        /// A unit quad centred on the origin in the local XY plane, built once and cached in
        /// s_quad.
        /// </summary>
        private static Mesh Quad()
        {
            if (s_quad != null)
            {
                return s_quad;
            }

            s_quad = new Mesh
            {
                name = "StereoFixDot",
                hideFlags = HideFlags.HideAndDontSave,
            };
            s_quad.vertices = new[]
            {
                new Vector3(-0.5f, -0.5f, 0f),
                new Vector3(-0.5f, 0.5f, 0f),
                new Vector3(0.5f, 0.5f, 0f),
                new Vector3(0.5f, -0.5f, 0f),
            };
            s_quad.uv = new[]
            {
                new Vector2(0f, 0f),
                new Vector2(0f, 1f),
                new Vector2(1f, 1f),
                new Vector2(1f, 0f),
            };
            // White vertex colours, so the final tint comes from the material and the property
            // block colour.
            s_quad.colors = new[] { Color.white, Color.white, Color.white, Color.white };
            s_quad.triangles = new[] { 0, 1, 2, 0, 2, 3 };
            s_quad.RecalculateBounds();
            return s_quad;
        }

        /// <summary>
        /// Only the two GameObjects are destroyed. Object.Destroy takes effect later in the frame,
        /// so the fields are nulled here and the next Tick check calls Build at once.
        /// </summary>
        private static void Destroy()
        {
            if (s_line != null)
            {
                UnityEngine.Object.Destroy(s_line.gameObject);
            }

            if (s_dot != null)
            {
                UnityEngine.Object.Destroy(s_dot.gameObject);
            }

            s_line = null;
            s_dot = null;
            s_dotTransform = null;
        }
    }
}
