// Stand-in for UnityEngine.UI Toggle, Slider, Dropdown (Unity UI): values with their change events, as the settings menus use them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// This stub keeps no toggle group or checkmark graphic, so setting isOn only raises
    /// onValueChanged. In Unity it also shows or hides the graphic and informs the group.
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// BottomToTop is not defined here, unlike Unity's four directions.
        /// </summary>
        public enum Direction { LeftToRight, RightToLeft, TopToBottom }

        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private bool m_WholeNumbers;
        private float m_Value;
        private Direction m_Direction = Direction.LeftToRight;

        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get => m_MinValue; set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value, true); } } }
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value, true); } } }

        public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value, true); }

        private float ClampValue(float input)
        {
            // min wins over max while min > max (as Mathf.Clamp in Unity).
            float v = input < m_MinValue ? m_MinValue : (input > m_MaxValue ? m_MaxValue : input);
            return m_WholeNumbers ? Mathf.Round(v) : v;
        }

        // onValueChanged fires only when the clamped value really changes.
        protected virtual void Set(float input, bool sendCallback)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue) return;
            m_Value = newValue;
            if (sendCallback) onValueChanged.Invoke(newValue);
        }

        private bool Horizontal => m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft;
        private bool Reversed => m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;
        private float Step => m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f;

        // Moving along the slider's axis changes its value by one step; other directions navigate.
        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) { base.OnMove(eventData); return; }
            float sign = 0f;
            switch (eventData.moveDir)
            {
                case MoveDirection.Left: if (Horizontal && FindSelectableOnLeft() == null) sign = Reversed ? 1f : -1f; break;
                case MoveDirection.Right: if (Horizontal && FindSelectableOnRight() == null) sign = Reversed ? -1f : 1f; break;
                case MoveDirection.Up: if (!Horizontal && FindSelectableOnUp() == null) sign = Reversed ? -1f : 1f; break;
                case MoveDirection.Down: if (!Horizontal && FindSelectableOnDown() == null) sign = Reversed ? 1f : -1f; break;
            }
            if (sign == 0f) base.OnMove(eventData);
            else Set(value + sign * Step, true);
        }

        private bool Along(Navigation.Mode axis) { return navigation.mode == Navigation.Mode.Automatic && (axis == Navigation.Mode.Horizontal) == Horizontal; }
        public override Selectable FindSelectableOnLeft() { return Along(Navigation.Mode.Horizontal) ? null : base.FindSelectableOnLeft(); }
        public override Selectable FindSelectableOnRight() { return Along(Navigation.Mode.Horizontal) ? null : base.FindSelectableOnRight(); }
        public override Selectable FindSelectableOnUp() { return Along(Navigation.Mode.Vertical) ? null : base.FindSelectableOnUp(); }
        public override Selectable FindSelectableOnDown() { return Along(Navigation.Mode.Vertical) ? null : base.FindSelectableOnDown(); }
    }

    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            public string text { get; set; }
            public Sprite image { get; set; }
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        private int m_Value;
        private List<OptionData> m_Options = new List<OptionData>();

        public Text captionText;
        public Image captionImage;
        public Text itemText;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options { get => m_Options; set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); } }

        public int value { get => m_Value; set => Set(value, true); }

        // Ignored while there are no options; otherwise clamped to the options and shown in the caption.
        private void Set(int input, bool sendCallback)
        {
            if (input == m_Value || m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            OptionData data = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)] : null;
            if (captionText != null) captionText.text = data != null && data.text != null ? data.text : "";
            if (captionImage != null)
            {
                captionImage.sprite = data != null ? data.image : null;
                captionImage.enabled = captionImage.sprite != null;
            }
        }

        public void AddOptions(List<string> options) { foreach (string s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }

        // No pop-up list is built.
        public void Show() { }
        public void Hide() { }

        /// <summary>
        /// With Show empty, a click or submit never lets the user pick an option, so value changes
        /// only through code.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
        public virtual void OnSubmit(BaseEventData eventData) { Show(); }
        public virtual void OnCancel(BaseEventData eventData) { Hide(); }
    }
}
