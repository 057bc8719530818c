// Stand-in for UnityEngine.UI ScrollRect, CanvasScaler, GraphicRaycaster (Unity UI): the scroll rect's content, canvas scale from the screen size.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// Unity's ScaleMode also has ConstantPhysicalSize, which this stub leaves out, so that
        /// scaling mode cannot be chosen here.
        /// </summary>
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

        public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
        public float scaleFactor = 1f;
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        public float matchWidthOrHeight;
        public float dynamicPixelsPerUnit = 1f;

        // Sets the canvas scale factor from the screen size, as a screen-space canvas gets it.
        protected virtual void Update()
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas) return;
            if (canvas.renderMode == RenderMode.WorldSpace) { canvas.scaleFactor = dynamicPixelsPerUnit; return; }
            if (uiScaleMode != ScaleMode.ScaleWithScreenSize || referenceResolution.x <= 0f || referenceResolution.y <= 0f)
            {
                canvas.scaleFactor = scaleFactor;
                return;
            }
            float w = Screen.width / referenceResolution.x, h = Screen.height / referenceResolution.y;
            float s;
            switch (screenMatchMode)
            {
                case ScreenMatchMode.Expand: s = Mathf.Min(w, h); break;
                case ScreenMatchMode.Shrink: s = Mathf.Max(w, h); break;
                default:
                    s = (w > 0f && h > 0f) ? Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(w, 2f), Mathf.Log(h, 2f), matchWidthOrHeight)) : 1f;
                    break;
            }
            canvas.scaleFactor = s;
        }
    }

    /// <summary>
    /// Adds nothing to BaseRaycaster here, unlike Unity's GraphicRaycaster, which finds the
    /// graphics of its canvas under a pointer.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
