// Stand-in for UnityEngine.Canvas, CanvasGroup (Unity UI core): keep the state the code sets and reads back; nothing is drawn.
using System;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [Flags]
    public enum AdditionalCanvasShaderChannels { TexCoord1 = 1, TexCoord2 = 2, Normal = 8, Tangent = 16 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();
        /// <summary>
        /// This event is raised only by ForceUpdateCanvases here, not before every frame's
        /// rendering as in Unity.
        /// </summary>
        public static event WillRenderCanvases willRenderCanvases;

        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public int sortingOrder { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }

        // No Canvas on any ancestor.
        public bool isRootCanvas => ParentCanvas() == null;

        private Canvas ParentCanvas()
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null) return c;
            }
            return null;
        }

        public static void ForceUpdateCanvases()
        {
            foreach (Canvas c in FindObjectsOfType<Canvas>()) c.Drive();
            willRenderCanvases?.Invoke();
        }

        void LateUpdate() { Drive(); }

        // A root screen-space canvas covers the screen: in pixels for overlay, at planeDistance in front
        // of worldCamera (filling its view) for camera mode. World-space canvases are left alone.
        void Drive()
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null || renderMode == RenderMode.WorldSpace || !isRootCanvas) return;
            float s = scaleFactor > 0f ? scaleFactor : 1f, w = Screen.width, h = Screen.height;
            if (rt.anchorMin != Vector2.zero) rt.anchorMin = Vector2.zero;
            if (rt.anchorMax != Vector2.zero) rt.anchorMax = Vector2.zero;
            if (rt.pivot != new Vector2(0.5f, 0.5f)) rt.pivot = new Vector2(0.5f, 0.5f);
            if (rt.sizeDelta != new Vector2(w / s, h / s)) rt.sizeDelta = new Vector2(w / s, h / s);
            Camera cam = renderMode == RenderMode.ScreenSpaceCamera ? worldCamera : null;
            if (cam == null)
            {
                rt.localScale = Vector3.one * s;
                rt.SetPositionAndRotation(new Vector3(w / 2f, h / 2f, 0f), Quaternion.identity);
                return;
            }
            float worldHeight = cam.orthographic ? 2f * cam.orthographicSize
                                                 : 2f * planeDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
            rt.localScale = Vector3.one * (h > 0f ? worldHeight * s / h : 1f);
            Transform ct = cam.transform;
            rt.SetPositionAndRotation(ct.position + ct.forward * planeDistance, ct.rotation);
        }
    }

    public class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
