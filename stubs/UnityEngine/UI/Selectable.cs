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
        // Explicit goes to the targets set here; the other modes to the nearest selectable that way.
        public enum Mode { Automatic, Horizontal, Vertical, Explicit }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
    }

    // The colours of a selectable that the game reads.
    [Serializable]
    public struct ColorBlock
    {
        public Color selectedColor { get; set; }
        public float colorMultiplier { get; set; }
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler
    {
        // The enabled selectables, which move navigation picks from.
        private static readonly List<Selectable> _enabled = new List<Selectable>();

        private bool _interactable = true;
        private Navigation _navigation;
        private Graphic _graphic;

        public Navigation navigation { get => _navigation; set => _navigation = value; }
        // Untinted: selected is white at full strength.
        public ColorBlock colors { get; } = new ColorBlock { selectedColor = Color.white, colorMultiplier = 1f };
        public Graphic targetGraphic { get => _graphic; set => _graphic = value; }
        public Image image => _graphic as Image;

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

        protected override void Awake()
        {
            base.Awake();
            if (_graphic == null) _graphic = GetComponent<Graphic>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!_enabled.Contains(this)) _enabled.Add(this);
        }

        protected override void OnDisable()
        {
            _enabled.Remove(this);
            base.OnDisable();
        }

        // Of the other active, interactable selectables, the nearest one that lies further along the way
        // (in this one's own axes) than off to its side; null if none does.
        private Selectable NearestTowards(Vector3 way)
        {
            Vector3 ahead = transform.rotation * way;
            Selectable nearest = null;
            float nearestDistance = float.MaxValue;
            _enabled.RemoveAll(s => s == null);
            foreach (Selectable other in _enabled)
            {
                if (other == this || !other.IsActive() || !other.IsInteractable()) continue;
                Vector3 offset = other.transform.position - transform.position;
                float along = Vector3.Dot(offset, ahead);
                float aside = (offset - ahead * along).magnitude;
                if (along > aside && offset.magnitude < nearestDistance)
                {
                    nearest = other;
                    nearestDistance = offset.magnitude;
                }
            }
            return nearest;
        }

        private bool Explicit => _navigation.mode == Navigation.Mode.Explicit;

        public virtual Selectable FindSelectableOnUp() { return Explicit ? _navigation.selectOnUp : NearestTowards(Vector3.up); }
        public virtual Selectable FindSelectableOnDown() { return Explicit ? _navigation.selectOnDown : NearestTowards(Vector3.down); }
        public virtual Selectable FindSelectableOnLeft() { return Explicit ? null : NearestTowards(Vector3.left); }
        public virtual Selectable FindSelectableOnRight() { return Explicit ? null : NearestTowards(Vector3.right); }

        // A move selects what lies that way, when there is something and it is active.
        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = null;
            if (eventData.moveDir == MoveDirection.Up) next = FindSelectableOnUp();
            else if (eventData.moveDir == MoveDirection.Down) next = FindSelectableOnDown();
            else if (eventData.moveDir == MoveDirection.Left) next = FindSelectableOnLeft();
            else if (eventData.moveDir == MoveDirection.Right) next = FindSelectableOnRight();
            if (next != null && next.IsActive()) eventData.selectedObject = next.gameObject;
        }

        // A left press on an interactable selectable selects it.
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable() && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }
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
