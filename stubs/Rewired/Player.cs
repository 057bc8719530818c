// Stand-in for Rewired.Player (Rewired input library): actions by name answered from what the host or a test feeds and from the keys of its enabled keyboard maps; vibration calls recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        private readonly Dictionary<string, FedValue<bool>> _buttons = new Dictionary<string, FedValue<bool>>();
        private readonly Dictionary<string, FedValue<float>> _axes = new Dictionary<string, FedValue<float>>();

        public readonly ControllerHelper controllers = new ControllerHelper();
        public readonly List<VibrationCall> VibrationCalls = new List<VibrationCall>();

        // Feed: the state of an action from the next frame on (held until fed again).
        public void SetButton(string actionName, bool pressed) => Button(actionName).Feed(pressed);
        public void SetAxis(string actionName, float value) => Axis(actionName).Feed(value);

        public bool GetButton(string actionName) => Button(actionName).Current || Keys(actionName, Input.GetKey) != 0f;
        public bool GetButtonDown(string actionName) => Button(actionName).Current && !Button(actionName).Previous || Keys(actionName, Input.GetKeyDown) != 0f;
        public bool GetButtonUp(string actionName) => !Button(actionName).Current && Button(actionName).Previous || Keys(actionName, Input.GetKeyUp) != 0f;
        public float GetAxisRaw(string actionName) => Axis(actionName).Current + Keys(actionName, Input.GetKey);

        // The summed values of the action's keys in the enabled keyboard maps that pass the test (held, down, up).
        private float Keys(string actionName, Func<KeyCode, bool> test)
        {
            float sum = 0f;
            foreach (ControllerMap map in controllers.maps.GetMaps(ControllerType.Keyboard, 0))
                if (map.enabled)
                    foreach (ControllerMap.KeyBinding binding in map.Bindings)
                        if (binding.Action == actionName && test(binding.Key)) sum += binding.Value;
            return sum;
        }

        public bool GetAnyButton()
        {
            foreach (FedValue<bool> button in _buttons.Values)
                if (button.Current) return true;
            return false;
        }

        public void SetVibration(int motorIndex, float motorLevel)
        {
            VibrationCalls.Add(new VibrationCall(motorIndex, motorLevel, -1f));
        }

        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            VibrationCalls.Add(new VibrationCall(motorIndex, motorLevel, duration));
        }

        public void StopVibration()
        {
            VibrationCalls.Add(new VibrationCall(-1, 0f, 0f));
        }

        private FedValue<bool> Button(string actionName)
        {
            FedValue<bool> value;
            if (!_buttons.TryGetValue(actionName, out value)) _buttons[actionName] = value = new FedValue<bool>();
            return value;
        }

        private FedValue<float> Axis(string actionName)
        {
            FedValue<float> value;
            if (!_axes.TryGetValue(actionName, out value)) _axes[actionName] = value = new FedValue<float>();
            return value;
        }

        // Motor -1 with level 0 is a StopVibration call; Duration -1 means no duration was given.
        public struct VibrationCall
        {
            public int Motor;
            public float Level;
            public float Duration;

            public VibrationCall(int motor, float level, float duration)
            {
                Motor = motor;
                Level = level;
                Duration = duration;
            }

            public bool IsStop => Motor < 0;
        }

        public class ControllerHelper
        {
            public readonly MapHelper maps = new MapHelper();

            // Set by the host or a test; otherwise the controller last fed a press or movement.
            public Controller lastActiveController;

            public Controller GetLastActiveController() => lastActiveController ?? ReInput.controllers.GetLastActiveController();

            public class MapHelper
            {
                private readonly List<ControllerMap> _maps = new List<ControllerMap>();

                public void AddMap(ControllerMap map) => _maps.Add(map);

                public IList<ControllerMap> GetMaps(ControllerType controllerType, int controllerId)
                {
                    List<ControllerMap> found = new List<ControllerMap>();
                    foreach (ControllerMap map in _maps)
                        if (map.controllerType == controllerType && map.controllerId == controllerId) found.Add(map);
                    return found;
                }
            }
        }
    }
}
