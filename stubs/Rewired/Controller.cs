// Stand-in for Rewired.Controller, ControllerType, Joystick, Mouse and ControllerElementIdentifier (Rewired input library): devices whose buttons and axes the host or a test feeds.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick
    }

    public class ControllerElementIdentifier
    {
        public string name;

        public ControllerElementIdentifier(string name)
        {
            this.name = name;
        }
    }

    public class Controller
    {
        public int id;
        public string name;
        public string hardwareName;
        public Guid hardwareTypeGuid;
        public readonly ControllerType type;

        private readonly FedValue<bool>[] _buttons;
        private readonly FedValue<float>[] _axes;

        public Controller(ControllerType type, int id, string name, int buttonCount, int axisCount)
        {
            this.type = type;
            this.id = id;
            this.name = name;
            hardwareName = name;
            _buttons = new FedValue<bool>[buttonCount];
            _axes = new FedValue<float>[axisCount];
            for (int i = 0; i < buttonCount; i++) _buttons[i] = new FedValue<bool>();
            for (int i = 0; i < axisCount; i++) _axes[i] = new FedValue<float>();
        }

        public int buttonCount => _buttons.Length;
        public int axisCount => _axes.Length;

        // Feed: the level of a button or axis from the next frame on (held until fed again).
        public void SetButton(int index, bool pressed)
        {
            _buttons[index].Feed(pressed);
            if (pressed) ReInput.controllers.lastActiveController = this;
        }

        public void SetAxis(int index, float value)
        {
            _axes[index].Feed(value);
            if (value != 0f) ReInput.controllers.lastActiveController = this;
        }

        public bool GetButtonDown(int index) => _buttons[index].Current && !_buttons[index].Previous;
        public float GetAxis(int index) => _axes[index].Current;
        public float GetAxisRaw(int index) => _axes[index].Current;

        public bool GetAnyButtonDown()
        {
            for (int i = 0; i < _buttons.Length; i++)
                if (GetButtonDown(i)) return true;
            return false;
        }
    }

    public class Joystick : Controller
    {
        public IList<ControllerElementIdentifier> ButtonElementIdentifiers;

        public Joystick(int id, string name, string hardwareName, Guid hardwareTypeGuid, params string[] buttonNames)
            : this(id, name, hardwareName, hardwareTypeGuid, buttonNames.Length, 4)
        {
            for (int i = 0; i < buttonNames.Length; i++)
                ButtonElementIdentifiers.Add(new ControllerElementIdentifier(buttonNames[i]));
        }

        public Joystick(int id, string name, string hardwareName, Guid hardwareTypeGuid, int buttonCount, int axisCount)
            : base(ControllerType.Joystick, id, name, buttonCount, axisCount)
        {
            this.hardwareName = hardwareName;
            this.hardwareTypeGuid = hardwareTypeGuid;
            ButtonElementIdentifiers = new List<ControllerElementIdentifier>();
        }
    }

    public class Mouse : Controller
    {
        // Axes 0 and 1 are the horizontal and vertical movement of this frame, 2 the wheel.
        public Mouse() : base(ControllerType.Mouse, 0, "Mouse", 7, 3)
        {
        }
    }

    // A value fed between frames: readers see it from the next frame (Time.frameCount, read through
    // ReInput.CurrentFrame), with the previous frame's value kept for Down/Up.
    internal class FedValue<T>
    {
        private T _pending;
        private T _current;
        private T _previous;
        private long _frame = long.MinValue;

        public void Feed(T value)
        {
            Roll();
            _pending = value;
        }

        public T Current { get { Roll(); return _current; } }
        public T Previous { get { Roll(); return _previous; } }

        private void Roll()
        {
            long frame = ReInput.CurrentFrame;
            if (frame == _frame) return;
            _previous = _current;
            _current = _pending;
            _frame = frame;
        }
    }
}
