/*
 * Converts the menu's screen-space overlay canvases into canvases in front of the head, drawn on a
 * layer of their own, and can undo that. Tick is the per-frame entry. Each frame it either
 * converts, or it reverts when XR is inactive, the mode is off or the config version has changed.
 * Each frame it also refreshes the UI camera, relayers new menu objects and places everything on
 * the head pose. Attach supplies the root, the main canvas and the fade image. Convert snapshots
 * each canvas in a Converted record, and Revert writes those snapshots back and destroys the
 * helper objects. The camera callbacks added in Convert handle culling masks and depth order, and
 * head-lock the UI camera again just before it culls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XRSettings = UnityEngine.XR.XRSettings;

namespace StereoFix
{
    // Makes the in-game menu readable in stereo.
    //
    // The menu's screen-space overlay canvases are moved into world space (or
    // screen-space camera) a fixed distance in front of the head. A dedicated UI
    // camera draws them on a layer of their own, which every other camera stops
    // rendering. The game's fade image is moved onto, or mirrored by, a fade
    // canvas in front of the face.
    public static class MenuFix
    {
        /// <summary>
        /// Tried after the configured layer, in this order; the first entry is also the fallback
        /// when none of them is free.
        /// </summary>
        static int[] CandidateLayers = { 23, 21, 7, 6, 3 };

        /// <summary>
        /// Snapshot of one canvas taken before it is changed; Revert writes each field back. When
        /// the canvas has no RectTransform the rect fields stay at their defaults and Revert skips
        /// them as well.
        /// </summary>
        sealed class Converted
        {
            public Canvas Canvas;
            public RenderMode Mode;
            public Camera WorldCamera;
            public float PlaneDistance;
            public AdditionalCanvasShaderChannels Channels;
            public Vector2 SizeDelta;
            public Vector2 AnchorMin, AnchorMax, Pivot;
            public Vector3 LocalScale;
            public Vector3 Position;
            public Quaternion Rotation;
            public GraphicRaycaster Raycaster;
            public bool RaycasterEnabled;
        }

        static GameObject s_menuRoot;
        static Canvas s_mainCanvas;
        static RawImage s_fadeImage;
        static Camera s_mainCamera;
        static Camera s_uiCamera;
        static Canvas s_fadeCanvas;
        static RawImage s_fadeMirror;
        static Transform s_fadeOriginalParent;
        static int s_fadeOriginalSibling;
        /// <summary>
        /// One record per converted canvas. A non-empty list is what the rest of the code treats as
        /// "the menu is currently converted".
        /// </summary>
        static List<Converted> s_converted = new List<Converted>();
        /// <summary>
        /// Stays -1 until ChooseLayer sets it, and Revert does not reset it, so the layer is picked
        /// once. s_layerBit is the matching one-bit mask; for example, layer 23 gives 1 &lt;&lt; 23
        /// = 0x800000.
        /// </summary>
        static int s_layer = -1;
        static int s_layerBit;
        /// <summary>
        /// The menu root's layer read at conversion. Revert puts every object under the root back
        /// on this single value.
        /// </summary>
        static int s_originalLayer;
        /// <summary>
        /// -1 makes the next Tick relayer, because no real hierarchyCount matches it.
        /// </summary>
        static int s_hierarchyCount = -1;
        /// <summary>
        /// The MenuConfig.Version in force at the last conversion. A different value makes Tick
        /// revert and convert again.
        /// </summary>
        static int s_configVersion = -1;
        /// <summary>
        /// Ensures the camera callbacks are added once. They stay added after Revert, and they do
        /// nothing while the UI camera is null.
        /// </summary>
        static bool s_callbacks;
        static bool s_menuOpen;
        static bool s_loggedNoCanvas;

        // A root change reverts whatever was converted under the previous one.
        public static void Attach(GameObject menuRoot, Canvas mainCanvas, RawImage fadeImage)
        {
            if (menuRoot != s_menuRoot && s_converted.Count > 0)
            {
                Revert();
            }
            s_menuRoot = menuRoot;
            s_mainCanvas = mainCanvas;
            s_fadeImage = fadeImage;
            // Forces the next Tick to relayer the new root.
            s_hierarchyCount = -1;
        }

        public static bool MenuOpen => s_menuOpen;

        public static void Tick(bool menuOpen)
        {
            // Stored before the early returns, so MenuOpen and HeadLock's offset follow the
            // caller's flag even when nothing is converted.
            s_menuOpen = menuOpen;
            MenuConfig.Poll();

            if (s_menuRoot == null)
            {
                return;
            }

            // Conversion needs an active XR device and a mode other than off. Otherwise any
            // conversion is undone and the game's own overlays are shown again.
            bool active = XRSettings.enabled && XRSettings.isDeviceActive &&
                          MenuConfig.Mode != MenuConfig.ModeOff;
            if (!active)
            {
                if (s_converted.Count > 0)
                {
                    Revert();
                }

                return;
            }

            // Revert empties s_converted, so the Convert call below runs again in this same Tick.
            if (s_converted.Count > 0 && MenuConfig.Version != s_configVersion)
            {
                Revert(); // re-convert with the new settings
            }

            // The cached camera is compared with Unity's null check, which is also true for a
            // destroyed camera, so Camera.main is looked up again. With no main camera nothing
            // happens this frame, and the next Tick retries.
            if (s_mainCamera == null)
            {
                s_mainCamera = Camera.main;
                if (s_mainCamera == null)
                {
                    return;
                }
            }

            // Convert runs only when nothing is converted. If it fails, for example with no
            // overlay canvas, it is retried on every Tick.
            if (s_converted.Count == 0 && !Convert())
            {
                return;
            }

            // Runs every frame so that changes to Mode, Distance or the main camera's HDR and MSAA
            // settings reach the UI camera.
            ConfigureUiCamera();

            // Objects added or activated under the menu root change its
            // hierarchyCount; they need the menu layer too.
            int count = s_menuRoot.transform.hierarchyCount;
            // A changed count relayers everything under the root and on the converted canvases
            // onto the menu layer.
            if (count != s_hierarchyCount)
            {
                s_hierarchyCount = count;
                RelayerAll();
            }

            // The fade mirror tracks whatever tint game code currently sets.
            if (MenuConfig.Fade == MenuConfig.FadeMirror && s_fadeMirror != null && s_fadeImage != null)
            {
                s_fadeMirror.color = s_fadeImage.color;
            }

            // HeadLock also runs in OnPreCull for the UI camera, so the pose is refreshed again
            // right before that camera renders.
            HeadLock();

            HandsMenu.Tick(menuOpen);
        }

        // The fade canvas while the menu is converted and the fade is on,
        // otherwise any canvas in the scene.
        public static Canvas FadeHost()
        {
            if (s_fadeCanvas != null && s_converted.Count > 0 && MenuConfig.Fade != MenuConfig.FadeOff)
            {
                return s_fadeCanvas;
            }
            // Falls back to whatever canvas FindObjectOfType returns, which is null when the scene
            // has none.
            return Object.FindObjectOfType<Canvas>();
        }

        // Collects the menu's screen-space overlay root canvases and converts them.
        static bool Convert()
        {
            if (!ChooseLayer())
            {
                return false;
            }
            List<Canvas> overlays = new List<Canvas>();
            // The true argument includes inactive children. Only root canvases in overlay mode
            // qualify, because nested canvases follow their root's render mode.
            foreach (Canvas canvas in s_menuRoot.GetComponentsInChildren<Canvas>(true))
            {
                if (canvas.isRootCanvas && canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                {
                    overlays.Add(canvas);
                }
            }
            // The main canvas need not lie under the menu root.
            if (s_mainCanvas != null && s_mainCanvas.isRootCanvas &&
                s_mainCanvas.renderMode == RenderMode.ScreenSpaceOverlay && !overlays.Contains(s_mainCanvas))
            {
                overlays.Add(s_mainCanvas);
            }
            // The message is logged only once, but Tick keeps calling Convert and lands here every
            // frame until a canvas appears.
            if (overlays.Count == 0)
            {
                StereoCamera.LogOnce(ref s_loggedNoCanvas,
                    "MenuFix: no ScreenSpaceOverlay canvas under the MenuManager root; menu left alone");
                return false;
            }
            // Read before any relayering, so Revert gets back the game's value.
            s_originalLayer = s_menuRoot.layer;
            ConfigureUiCamera(); // before conversion: the canvases are pointed at the UI camera
            // Must come before ApplyFade, which returns without a fade canvas.
            EnsureFadeCanvas();

            foreach (Canvas canvas in overlays)
            {
                s_converted.Add(Apply(canvas));
            }

            // The fade is applied and everything relayered only after all canvases and the fade
            // canvas exist. Storing hierarchyCount afterwards keeps Tick from relayering again in
            // the same frame.
            ApplyFade();
            RelayerAll();
            s_hierarchyCount = s_menuRoot.transform.hierarchyCount;
            s_configVersion = MenuConfig.Version;
            // The subscriptions survive Revert, so a later conversion must not add them a second
            // time.
            if (!s_callbacks)
            {
                s_callbacks = true;
                Camera.onPreCull += OnPreCull;
                Camera.onPostRender += OnPostRender;
            }
            Debug.Log("[StereoFix] MenuFix: " + overlays.Count + " canvas(es) -> " +
                      (MenuConfig.Mode == MenuConfig.ModeScreenSpaceCamera ? "ScreenSpaceCamera" : "WorldSpace") +
                      ", layer " + s_layer + ", uiCamera depth " + s_uiCamera.depth +
                      ", distance " + MenuConfig.Distance + ", scale " + MenuConfig.Scale);
            LogCameras();
            return true;
        }

        /// <summary>
        /// Every value is snapshotted before anything is changed, so Revert restores the game's
        /// settings and not the converted ones.
        /// </summary>
        static Converted Apply(Canvas canvas)
        {
            RectTransform rect = canvas.transform as RectTransform;
            Converted c = new Converted
            {
                Canvas = canvas,
                Mode = canvas.renderMode,
                WorldCamera = canvas.worldCamera,
                PlaneDistance = canvas.planeDistance,
                Channels = canvas.additionalShaderChannels,
                Raycaster = canvas.GetComponent<GraphicRaycaster>()
            };
            if (rect != null)
            {
                c.SizeDelta = rect.sizeDelta;
                c.AnchorMin = rect.anchorMin;
                c.AnchorMax = rect.anchorMax;
                c.Pivot = rect.pivot;
                c.LocalScale = rect.localScale;
                c.Position = rect.position;
                c.Rotation = rect.rotation;
            }
            if (c.Raycaster != null)
            {
                c.RaycasterEnabled = c.Raycaster.enabled;
                // The raycaster's state is taken from MenuConfig.Raycaster while converted, and
                // its prior state is restored on Revert.
                c.Raycaster.enabled = MenuConfig.Raycaster;
            }

            canvas.worldCamera = s_uiCamera;
            // The flags are ORed onto the existing channels. Revert writes back the original mask
            // from the snapshot.
            canvas.additionalShaderChannels |= AdditionalCanvasShaderChannels.Normal |
                                               AdditionalCanvasShaderChannels.Tangent |
                                               AdditionalCanvasShaderChannels.TexCoord1 |
                                               AdditionalCanvasShaderChannels.TexCoord2;
            // In screen-space camera mode the rect is left untouched, and the canvas sits on the
            // UI camera's view at planeDistance.
            if (MenuConfig.Mode == MenuConfig.ModeScreenSpaceCamera)
            {
                canvas.renderMode = RenderMode.ScreenSpaceCamera;
                canvas.planeDistance = MenuConfig.Distance;
            }
            else
            {
                // World space at the scaler's reference size; the scale sets the
                // physical width, and the pivot is centred so the menu straddles
                // the look direction.
                canvas.renderMode = RenderMode.WorldSpace;
                if (rect != null)
                {
                    // The panel's width in world units is the reference width times Scale. For
                    // example, 1920 by 1080 at scale 0.001 gives 1.92 by 1.08 units.
                    rect.sizeDelta = ReferenceResolution(canvas);
                    rect.pivot = rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0.5f);
                    rect.localScale = Vector3.one * MenuConfig.Scale;
                }
            }

            // Only a positive value overrides the scaler's own dynamicPixelsPerUnit.
            if (MenuConfig.DynamicPixelsPerUnit > 0f)
            {
                CanvasScaler scaler = canvas.GetComponent<CanvasScaler>();
                if (scaler != null)
                {
                    scaler.dynamicPixelsPerUnit = MenuConfig.DynamicPixelsPerUnit;
                }
            }
            return c;
        }

        /// <summary>
        /// A scaler with an 800 by 600 reference yields 800 by 600. No scaler, or a reference axis
        /// of 1 or less, yields 1920 by 1080.
        /// </summary>
        static Vector2 ReferenceResolution(Canvas canvas)
        {
            CanvasScaler scaler = canvas.GetComponent<CanvasScaler>();
            if (scaler != null && scaler.referenceResolution.x > 1f && scaler.referenceResolution.y > 1f)
            {
                return scaler.referenceResolution;
            }
            return new Vector2(1920f, 1080f);
        }

        // The camera that draws the menu layer: OnPreCull keeps its depth above
        // every other camera and removes the layer from their culling masks.
        static void ConfigureUiCamera()
        {
            if (s_uiCamera == null)
            {
                // Created once and kept across scene loads. Revert destroys it, so the next
                // Convert builds a new one.
                GameObject camObj = new GameObject("StereoFixUICamera");
                Object.DontDestroyOnLoad(camObj);
                s_uiCamera = camObj.AddComponent<Camera>();
                // Clearing only depth lets the menu draw over the image that the earlier cameras
                // left behind.
                s_uiCamera.clearFlags = CameraClearFlags.Depth;
                s_uiCamera.orthographic = false;
                s_uiCamera.renderingPath = RenderingPath.Forward;
                s_uiCamera.useOcclusionCulling = false;
                s_uiCamera.nearClipPlane = 0.01f;
                s_uiCamera.stereoTargetEye = StereoTargetEyeMask.Both;
                // Its pose is set here and in HeadLock, not by XR tracking.
                UnityEngine.XR.XRDevice.DisableAutoXRCameraTracking(s_uiCamera, true);
            }

            // This camera sees only the menu layer.
            s_uiCamera.cullingMask = s_layerBit;
            // The far plane covers the menu distance with room to spare. Distance 1.5 gives
            // max(10, 6) = 10, and Distance 5 gives 20.
            s_uiCamera.farClipPlane = Mathf.Max(10f, MenuConfig.Distance * 4f);
            if (s_mainCamera != null)
            {
                s_uiCamera.allowHDR = s_mainCamera.allowHDR;
                s_uiCamera.allowMSAA = s_mainCamera.allowMSAA;
            }

            // In ChildOfCamera mode the UI camera hangs under the main camera with an identity
            // local pose. Otherwise it has no parent, and HeadLock copies the head pose onto it.
            Transform parent = MenuConfig.Mode == MenuConfig.ModeChildOfCamera && s_mainCamera != null
                ? s_mainCamera.transform
                : null;
            // The camera is reparented and its local pose reset only when the wanted parent
            // changes, not on every Tick.
            if (s_uiCamera.transform.parent != parent)
            {
                s_uiCamera.transform.SetParent(parent, false);
                s_uiCamera.transform.localPosition = Vector3.zero;
                s_uiCamera.transform.localRotation = Quaternion.identity;
                s_uiCamera.transform.localScale = Vector3.one;
            }
        }

        // The fade canvas in front of the face.
        static void EnsureFadeCanvas()
        {
            // With the fade off, no fade canvas is made, and ApplyFade then returns as well.
            if (s_fadeCanvas != null || MenuConfig.Fade == MenuConfig.FadeOff)
            {
                return;
            }
            GameObject canvasObj = new GameObject("StereoFixFadeCanvas");
            Object.DontDestroyOnLoad(canvasObj);
            s_fadeCanvas = canvasObj.AddComponent<Canvas>();
            s_fadeCanvas.renderMode = RenderMode.WorldSpace;
            s_fadeCanvas.worldCamera = s_uiCamera;
            // Above the menu canvases.
            s_fadeCanvas.sortingOrder = 32000;
            RectTransform rect = (RectTransform)s_fadeCanvas.transform;
            // A 1 by 1 rect scaled by FadeCover, so the canvas is FadeCover world units on each
            // side.
            rect.sizeDelta = Vector2.one;
            rect.pivot = rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0.5f);
            rect.localScale = Vector3.one * MenuConfig.FadeCover;
        }

        // Mirrors the game's 2D fade on the fade canvas, or moves it there and
        // records where to put it back on restore.
        static void ApplyFade()
        {
            if (s_fadeImage == null || s_fadeCanvas == null || MenuConfig.Fade == MenuConfig.FadeOff)
            {
                return;
            }
            // In mirror mode the game's image is hidden and a copy shows its texture, with Tick
            // copying the colour each frame. In the other mode the image itself is moved.
            if (MenuConfig.Fade == MenuConfig.FadeMirror)
            {
                if (s_fadeMirror == null)
                {
                    GameObject mirrorObj = new GameObject("StereoFixFade");
                    mirrorObj.transform.SetParent(s_fadeCanvas.transform, false);
                    s_fadeMirror = mirrorObj.AddComponent<RawImage>();
                    s_fadeMirror.raycastTarget = false;
                    Stretch(s_fadeMirror.rectTransform);
                }
                s_fadeMirror.texture = s_fadeImage.texture;
                s_fadeMirror.color = s_fadeImage.color;
                s_fadeImage.enabled = false;
            }
            else
            {
                // The parent and sibling index are stored so that Revert can put the image back in
                // its slot.
                s_fadeOriginalParent = s_fadeImage.transform.parent;
                s_fadeOriginalSibling = s_fadeImage.transform.GetSiblingIndex();
                s_fadeImage.transform.SetParent(s_fadeCanvas.transform, false);
                Stretch(s_fadeImage.rectTransform);
            }
        }

        // Stretches the rect over its whole parent.
        static void Stretch(RectTransform rect)
        {
            // Anchors from 0 to 1 with zero offsets make the rect exactly its parent's size.
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
            rect.localScale = Vector3.one;
            rect.localRotation = Quaternion.identity;
        }

        // Places the UI camera on the main camera's pose (unless it is parented
        // to it), the fade canvas at the fade distance in front of the head and,
        // outside screen-space mode, the menu canvases at the menu distance.
        static void HeadLock()
        {
            if (s_mainCamera == null || s_uiCamera == null)
            {
                return;
            }
            Vector3 headPos = s_mainCamera.transform.position;
            Quaternion headRot = s_mainCamera.transform.rotation;
            // In ChildOfCamera mode the parenting already carries the head pose.
            if (MenuConfig.Mode != MenuConfig.ModeChildOfCamera)
            {
                s_uiCamera.transform.SetPositionAndRotation(headPos, headRot);
            }
            if (s_fadeCanvas != null)
            {
                s_fadeCanvas.transform.SetPositionAndRotation(
                    headPos + headRot * (Vector3.forward * MenuConfig.FadeDistance), headRot);
            }
            if (MenuConfig.Mode == MenuConfig.ModeScreenSpaceCamera)
            {
                return;
            }

            // The X and Y offsets apply only while the menu is open. For example, Distance 2 and
            // OffsetX 0.3 put the canvases at head + rotation * (0.3, 0, 2).
            Vector3 localOffset = s_menuOpen
                ? new Vector3(MenuConfig.OffsetX, MenuConfig.OffsetY, MenuConfig.Distance)
                : new Vector3(0f, 0f, MenuConfig.Distance);
            Vector3 target = headPos + headRot * localOffset;
            for (int i = 0; i < s_converted.Count; i++)
            {
                Canvas canvas = s_converted[i].Canvas;
                if (canvas != null)
                {
                    // Every converted canvas gets the same position, with the head's rotation, so
                    // it faces the viewer.
                    canvas.transform.SetPositionAndRotation(target, headRot);
                }
            }
        }

        // For the UI camera: head-lock right before it renders. For every other
        // camera: stop it from drawing the menu layer and keep the UI camera
        // above it in depth.
        static void OnPreCull(Camera camera)
        {
            if (s_uiCamera == null || camera == null)
            {
                return;
            }
            if (camera == s_uiCamera)
            {
                HeadLock();
                return;
            }
            // The layer is removed as each camera culls, so cameras created after conversion also
            // stop drawing the menu.
            if ((camera.cullingMask & s_layerBit) != 0)
            {
                camera.cullingMask &= ~s_layerBit;
            }
            // Ours must render after them.
            if (camera.depth >= s_uiCamera.depth)
            {
                s_uiCamera.depth = camera.depth + 1f;
            }
        }

        // Hands the UI camera's output to the capture.
        static void OnPostRender(Camera camera)
        {
            if (camera != s_uiCamera)
            {
                return;
            }
            // Uses the camera's active target, and falls back to RenderTexture.active when it has
            // none.
            Capture.Shot(camera.activeTexture != null ? camera.activeTexture : RenderTexture.active, "menu");
        }

        // Takes the configured layer or the first candidate that has no name and
        // no scene objects on it; falls back to the first candidate.
        static bool ChooseLayer()
        {
            // Returns the cached choice after the first call; Revert does not clear it.
            if (s_layer >= 0)
            {
                return true;
            }
            int[] usage = new int[32];
            // FindObjectsOfTypeAll also returns assets and hidden objects, so only objects with a
            // valid scene are counted.
            foreach (GameObject go in Resources.FindObjectsOfTypeAll<GameObject>())
            {
                if (go.scene.IsValid())
                {
                    usage[go.layer]++;
                }
            }
            List<int> candidates = new List<int>();
            // The configured layer is tried first, only if it lies in 0 to 31, and it must pass
            // the same test as the candidates.
            if (MenuConfig.Layer >= 0 && MenuConfig.Layer < 32)
            {
                candidates.Add(MenuConfig.Layer);
            }
            candidates.AddRange(CandidateLayers);
            foreach (int candidate in candidates)
            {
                // A layer is free when it has no name (LayerToName gives an empty string) and no
                // scene object uses it.
                if (LayerMask.LayerToName(candidate) == string.Empty && usage[candidate] == 0)
                {
                    s_layer = candidate;
                    s_layerBit = 1 << candidate;
                    return true;
                }
                Debug.Log("[StereoFix] MenuFix: layer " + candidate + " unusable (name '" +
                          LayerMask.LayerToName(candidate) + "', " + usage[candidate] + " objects)");
            }
            // The fallback is the first built-in candidate, not the configured layer.
            s_layer = CandidateLayers[0];
            s_layerBit = 1 << s_layer;
            Debug.Log("[StereoFix] MenuFix: no free layer found, using " + s_layer + " anyway");
            return true;
        }

        static void RelayerAll()
        {
            if (s_layer < 0)
            {
                return;
            }
            // The root is relayered, then each converted canvas, which covers a main canvas that
            // lies outside the root.
            Relayer(s_menuRoot.transform, s_layer);
            for (int i = 0; i < s_converted.Count; i++)
            {
                Canvas canvas = s_converted[i].Canvas;
                if (canvas != null)
                {
                    Relayer(canvas.transform, s_layer);
                }
            }
            // The fade canvas lives on the menu layer too.
            if (s_fadeCanvas != null)
            {
                Relayer(s_fadeCanvas.transform, s_layer);
            }
        }

        static void Relayer(Transform root, int layer)
        {
            // The true argument includes inactive objects, and the result includes the root
            // itself.
            Transform[] all = root.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < all.Length; i++)
            {
                all[i].gameObject.layer = layer;
            }
        }

        // Back to the game's own settings.
        static void Revert()
        {
            for (int i = 0; i < s_converted.Count; i++)
            {
                Converted c = s_converted[i];
                Canvas canvas = c.Canvas;
                if (canvas == null)
                {
                    // Canvases destroyed since conversion are skipped.
                    continue;
                }
                RectTransform rect = canvas.transform as RectTransform;
                if (rect != null)
                {
                    rect.anchorMin = c.AnchorMin;
                    rect.anchorMax = c.AnchorMax;
                    rect.pivot = c.Pivot;
                    rect.sizeDelta = c.SizeDelta;
                    rect.localScale = c.LocalScale;
                    rect.SetPositionAndRotation(c.Position, c.Rotation);
                }
                canvas.renderMode = c.Mode;
                canvas.worldCamera = c.WorldCamera;
                canvas.planeDistance = c.PlaneDistance;
                canvas.additionalShaderChannels = c.Channels;
                if (c.Raycaster != null)
                {
                    c.Raycaster.enabled = c.RaycasterEnabled;
                }
            }
            s_converted.Clear();

            // In mirror mode the game's image is shown again. The mirror object goes away with the
            // fade canvas below.
            if (s_fadeImage != null && s_fadeMirror != null)
            {
                s_fadeImage.enabled = true;
            }
            // In move mode the image returns to its old parent and sibling index. Stretch then
            // makes it fill that parent.
            if (s_fadeImage != null && s_fadeOriginalParent != null)
            {
                s_fadeImage.transform.SetParent(s_fadeOriginalParent, false);
                s_fadeImage.transform.SetSiblingIndex(s_fadeOriginalSibling);
                Stretch(s_fadeImage.rectTransform);
                s_fadeOriginalParent = null;
            }
            if (s_menuRoot != null)
            {
                Relayer(s_menuRoot.transform, s_originalLayer);
            }
            if (s_fadeCanvas != null)
            {
                // Destroying the fade canvas also takes its mirror child with it.
                Object.Destroy(s_fadeCanvas.gameObject);
                s_fadeCanvas = null;
                s_fadeMirror = null;
            }
            if (s_uiCamera != null)
            {
                Object.Destroy(s_uiCamera.gameObject);
                s_uiCamera = null;
            }
            // Makes the next conversion relayer from scratch.
            s_hierarchyCount = -1;
        }

        static void LogCameras()
        {
            Camera[] cameras = Camera.allCameras;
            System.Text.StringBuilder sb = new System.Text.StringBuilder("[StereoFix] MenuFix: cameras");
            for (int i = 0; i < cameras.Length; i++)
            {
                // Logs each camera's name, depth and culling mask in hex; for example, a mask of
                // -1 prints as ffffffff.
                sb.Append(' ').Append(cameras[i].name).Append("(depth ").Append(cameras[i].depth)
                  .Append(", mask 0x").Append(cameras[i].cullingMask.ToString("x")).Append(')');
            }
            Debug.Log(sb.ToString());
        }
    }
}
