// Stand-in for Rewired.ControllerMap (Rewired input library): one map of a player's controller, with its layout, enabled state and key bindings.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class ControllerMap
    {
        public readonly ControllerType controllerType;
        public readonly int controllerId;
        public readonly int categoryId;
        public readonly int layoutId;
        public bool enabled = true;

        // A keyboard map's bindings: a key drives an action, giving an axis action its value (+1 or -1).
        public readonly List<KeyBinding> Bindings = new List<KeyBinding>();

        public ControllerMap(ControllerType controllerType, int controllerId, int categoryId, int layoutId)
        {
            this.controllerType = controllerType;
            this.controllerId = controllerId;
            this.categoryId = categoryId;
            this.layoutId = layoutId;
        }

        public ControllerMap Bind(KeyCode key, string actionName, float value = 1f)
        {
            Bindings.Add(new KeyBinding { Key = key, Action = actionName, Value = value });
            return this;
        }

        public struct KeyBinding
        {
            public KeyCode Key;
            public string Action;
            public float Value;
        }
    }
}
