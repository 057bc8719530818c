// Stand-in for UnityEngine.UI ScrollRect, CanvasScaler, GraphicRaycaster (Unity UI): scroll position from the content and viewport rects, canvas scale from the screen size.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public float elasticity = 0.1f;
        public bool inertia = true;
        public float decelerationRate = 0.135f;
        public float scrollSensitivity = 1f;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public Vector2 velocity { get; set; }

        public void StopMovement() { velocity = Vector2.zero; }

        private RectTransform View => viewport != null ? viewport : transform as RectTransform;

        // Content bounds (min, max) in the view's local space.
        private void Bounds(out Vector2 cMin, out Vector2 cMax, out Rect view)
        {
            RectTransform v = View;
            view = v != null ? v.rect : new Rect(0, 0, 0, 0);
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            cMin = new Vector2(float.MaxValue, float.MaxValue);
            cMax = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector3 w in corners)
            {
                Vector3 p = v != null ? v.InverseTransformPoint(w) : w;
                cMin = Vector2.Min(cMin, new Vector2(p.x, p.y));
                cMax = Vector2.Max(cMax, new Vector2(p.x, p.y));
            }
        }

        // 0 = content's left/bottom edge at the view's; 1 = right/top edge at the view's.
        private float GetNormalized(int axis)
        {
            if (content == null) return 0f;
            Bounds(out Vector2 cMin, out Vector2 cMax, out Rect view);
            float min = axis == 0 ? cMin.x : cMin.y, max = axis == 0 ? cMax.x : cMax.y;
            float vMin = axis == 0 ? view.xMin : view.yMin, vMax = axis == 0 ? view.xMax : view.yMax;
            float extra = (max - min) - (vMax - vMin);
            if (extra <= 0f) return (vMin > min) ? 1f : 0f;
            return (vMin - min) / extra;
        }

        private void SetNormalized(float value, int axis)
        {
            if (content == null) return;
            Bounds(out Vector2 cMin, out Vector2 cMax, out Rect view);
            float min = axis == 0 ? cMin.x : cMin.y, max = axis == 0 ? cMax.x : cMax.y;
            float vMin = axis == 0 ? view.xMin : view.yMin, vMax = axis == 0 ? view.xMax : view.yMax;
            float extra = (max - min) - (vMax - vMin);
            float wantedMin = vMin - value * extra;
            float delta = wantedMin - min;
            if (Mathf.Abs(delta) < 0.001f) return;
            // The delta is in view space; convert it to the content's parent space through world space.
            RectTransform v = View;
            Vector3 dv = axis == 0 ? new Vector3(delta, 0f, 0f) : new Vector3(0f, delta, 0f);
            Vector3 dw = v != null ? v.TransformVector(dv) : dv;
            content.position = content.position + dw;
            onValueChanged.Invoke(normalizedPosition);
        }

        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(value, 1); }
        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

        public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
        public float scaleFactor = 1f;
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        public float matchWidthOrHeight;
        public float referencePixelsPerUnit = 100f;
        public float dynamicPixelsPerUnit = 1f;

        // Sets the canvas scale factor from the screen size, as a screen-space canvas gets it.
        protected virtual void Update()
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas) return;
            canvas.referencePixelsPerUnit = referencePixelsPerUnit;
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

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None, TwoD, ThreeD, All }

        public bool ignoreReversedGraphics = true;
        public BlockingObjects blockingObjects = BlockingObjects.None;

        public override Camera eventCamera
        {
            get
            {
                Canvas c = GetComponent<Canvas>();
                if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay) return null;
                return c.worldCamera != null ? c.worldCamera : Camera.main;
            }
        }

        // No pointer hit-testing in the stand-in: the host drives the UI through selection, submit and clicks.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
}
