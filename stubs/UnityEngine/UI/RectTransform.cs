// Stand-in for UnityEngine.RectTransform (Unity UI core): a Transform with anchors, pivot and size; anchoredPosition is kept in step with localPosition.

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Unity's Axis also has Vertical = 1, which is not named here, so the vertical branch of
        /// SetSizeWithCurrentAnchors is reached only through a cast such as (Axis)1.
        /// </summary>
        public enum Axis { Horizontal = 0 }

        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        private RectTransform ParentRect => parent as RectTransform;

        // The point in the parent's local space that anchoredPosition is measured from.
        private Vector2 AnchorReference()
        {
            RectTransform p = ParentRect;
            if (p == null) return Vector2.zero;
            Rect pr = p.rect;
            return new Vector2(pr.xMin + pr.width * Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x),
                               pr.yMin + pr.height * Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
        }

        private Vector2 ParentSize()
        {
            RectTransform p = ParentRect;
            return p == null ? Vector2.zero : p.rect.size;
        }

        // Changing anchors, pivot or size keeps the anchoredPosition of this rect and of every rect below it, as Unity does.
        private void Change(System.Action apply)
        {
            RectTransform[] all = GetComponentsInChildren<RectTransform>(true);
            var keep = new Vector2[all.Length];
            for (int i = 0; i < all.Length; i++) keep[i] = all[i].anchoredPosition;
            apply();
            for (int i = 0; i < all.Length; i++) all[i].anchoredPosition = keep[i];
        }

        public Vector2 anchorMin { get => m_AnchorMin; set => Change(() => m_AnchorMin = value); }
        public Vector2 anchorMax { get => m_AnchorMax; set => Change(() => m_AnchorMax = value); }
        public Vector2 pivot { get => m_Pivot; set => Change(() => m_Pivot = value); }
        public Vector2 sizeDelta { get => m_SizeDelta; set => Change(() => m_SizeDelta = value); }

        public Vector2 anchoredPosition
        {
            get { Vector3 lp = localPosition; Vector2 r = AnchorReference(); return new Vector2(lp.x - r.x, lp.y - r.y); }
            set { Vector3 lp = localPosition; Vector2 r = AnchorReference(); localPosition = new Vector3(r.x + value.x, r.y + value.y, lp.z); }
        }

        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize();
                float w = ps.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float h = ps.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get { Vector2 a = anchoredPosition; return new Vector2(a.x - m_SizeDelta.x * m_Pivot.x, a.y - m_SizeDelta.y * m_Pivot.y); }
            set
            {
                Vector2 d = value - offsetMin;
                Vector2 a = anchoredPosition;
                sizeDelta = m_SizeDelta - d;
                anchoredPosition = new Vector2(a.x + d.x * (1f - m_Pivot.x), a.y + d.y * (1f - m_Pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { Vector2 a = anchoredPosition; return new Vector2(a.x + m_SizeDelta.x * (1f - m_Pivot.x), a.y + m_SizeDelta.y * (1f - m_Pivot.y)); }
            set
            {
                Vector2 d = value - offsetMax;
                Vector2 a = anchoredPosition;
                sizeDelta = m_SizeDelta + d;
                anchoredPosition = new Vector2(a.x + d.x * m_Pivot.x, a.y + d.y * m_Pivot.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 ps = ParentSize();
            Vector2 sd = m_SizeDelta;
            if (axis == Axis.Horizontal) sd.x = size - ps.x * (m_AnchorMax.x - m_AnchorMin.x);
            else sd.y = size - ps.y * (m_AnchorMax.y - m_AnchorMin.y);
            sizeDelta = sd;
        }
    }
}
