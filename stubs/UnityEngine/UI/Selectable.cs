// Stand-in for UnityEngine.UI Selectable, Navigation, ColorBlock, Button (Unity UI): selection through the EventSystem, move navigation, click/submit.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }

        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = new Color(1f, 1f, 1f, 1f),
            highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
            selectedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
            colorMultiplier = 1f,
            fadeDuration = 0.1f
        };
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        // The enabled selectables, which move navigation picks from.
        private static readonly List<Selectable> _enabled = new List<Selectable>();

        private bool _interactable = true;
        private Navigation _navigation = Navigation.defaultNavigation;
        private ColorBlock _colors = ColorBlock.defaultColorBlock;
        // The graphic tinted with the colour of the state.
        private Graphic _tinted;
        // Held selection, pointer over it, pointer pressed on it.
        private bool _selected, _hovered, _pressed;

        public Navigation navigation { get => _navigation; set => _navigation = value; }
        public ColorBlock colors { get => _colors; set { _colors = value; ApplyState(true); } }
        public Graphic targetGraphic { get => _tinted; set { _tinted = value; ApplyState(true); } }
        public Image image => _tinted as Image;

        // Turning interactable off drops the selection if this object holds it.
        public bool interactable
        {
            get => _interactable;
            set
            {
                if (_interactable == value) return;
                _interactable = value;
                EventSystem es = EventSystem.current;
                if (!_interactable && es != null && es.currentSelectedGameObject == gameObject && !es.alreadySelecting)
                    es.SetSelectedGameObject(null);
                ApplyState(true);
            }
        }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (_pressed) return SelectionState.Pressed;
                if (_selected) return SelectionState.Selected;
                if (_hovered) return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }

        // Interactable unless a CanvasGroup above says otherwise.
        public virtual bool IsInteractable()
        {
            if (!_interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled)
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) break;
                }
            }
            return true;
        }

        // The ColorTint transition tints the target graphic's CanvasRenderer.
        private void ApplyState(bool instant)
        {
            if (_tinted == null) return;
            Color c;
            switch (currentSelectionState)
            {
                case SelectionState.Highlighted: c = _colors.highlightedColor; break;
                case SelectionState.Pressed: c = _colors.pressedColor; break;
                case SelectionState.Selected: c = _colors.selectedColor; break;
                case SelectionState.Disabled: c = _colors.disabledColor; break;
                default: c = _colors.normalColor; break;
            }
            _tinted.CrossFadeColor(c * _colors.colorMultiplier, instant ? 0f : _colors.fadeDuration, true, true);
        }

        protected override void Awake()
        {
            base.Awake();
            if (_tinted == null) _tinted = GetComponent<Graphic>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!_enabled.Contains(this)) _enabled.Add(this);
            EventSystem es = EventSystem.current;
            _selected = es != null && es.currentSelectedGameObject == gameObject;
            ApplyState(true);
        }

        protected override void OnDisable()
        {
            _enabled.Remove(this);
            _selected = _hovered = _pressed = false;
            base.OnDisable();
        }

        // Automatic navigation: the nearest enabled, interactable selectable whose centre lies in that direction
        // (score: distance along the direction over squared distance).
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            Vector3 from = Centre(this);
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            _enabled.RemoveAll(s => s == null);
            foreach (Selectable sel in _enabled)
            {
                if (sel == this || !sel.IsActive() || !sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None) continue;
                Vector3 v = Centre(sel) - from;
                float dot = Vector3.Dot(dir, v);
                if (dot <= 0f) continue;
                float score = dot / v.sqrMagnitude;
                if (score > bestScore) { bestScore = score; best = sel; }
            }
            return best;
        }

        private static Vector3 Centre(Selectable s)
        {
            RectTransform rt = s.transform as RectTransform;
            if (rt == null) return s.transform.position;
            Rect r = rt.rect;
            return rt.TransformPoint(new Vector3(r.center.x, r.center.y, 0f));
        }

        private Selectable Find(Navigation.Mode axis, Func<Navigation, Selectable> explicitTarget, Vector3 dir)
        {
            if (_navigation.mode == Navigation.Mode.Explicit) return explicitTarget(_navigation);
            if ((_navigation.mode & axis) != 0) return FindSelectable(transform.rotation * dir);
            return null;
        }

        public virtual Selectable FindSelectableOnLeft() { return Find(Navigation.Mode.Horizontal, n => n.selectOnLeft, Vector3.left); }
        public virtual Selectable FindSelectableOnRight() { return Find(Navigation.Mode.Horizontal, n => n.selectOnRight, Vector3.right); }
        public virtual Selectable FindSelectableOnUp() { return Find(Navigation.Mode.Vertical, n => n.selectOnUp, Vector3.up); }
        public virtual Selectable FindSelectableOnDown() { return Find(Navigation.Mode.Vertical, n => n.selectOnDown, Vector3.down); }

        private void Navigate(AxisEventData eventData, Selectable sel)
        {
            if (sel != null && sel.IsActive()) eventData.selectedObject = sel.gameObject;
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Right: Navigate(eventData, FindSelectableOnRight()); break;
                case MoveDirection.Up: Navigate(eventData, FindSelectableOnUp()); break;
                case MoveDirection.Left: Navigate(eventData, FindSelectableOnLeft()); break;
                case MoveDirection.Down: Navigate(eventData, FindSelectableOnDown()); break;
            }
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && _navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            _pressed = true;
            ApplyState(false);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            _pressed = false;
            ApplyState(false);
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { _hovered = true; ApplyState(false); }
        public virtual void OnPointerExit(PointerEventData eventData) { _hovered = false; ApplyState(false); }
        public virtual void OnSelect(BaseEventData eventData) { _selected = true; ApplyState(false); }
        public virtual void OnDeselect(BaseEventData eventData) { _selected = false; ApplyState(false); }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        // Invokes onClick when the button is active and interactable (what a click or submit does).
        public void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }
}
