// Stand-in for the Unity Input System (namespace UnityEngine.InputSystem). Not the package: only the
// members that src/, the example and the tests call; the device side is driven by the example.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        public List<InputAction> actions = new List<InputAction>();

        public InputAction FindAction(string actionName)
        {
            return actions.Find(action => action.name == actionName);
        }
    }

    public class InputAction
    {
        public readonly string name;

        public InputAction(string name)
        {
            this.name = name;
        }

        public event Action<CallbackContext> started;

        // The device side: a control of this action is actuated with the value.
        public void Trigger(float value)
        {
            started?.Invoke(new CallbackContext(value));
        }

        public struct CallbackContext
        {
            private readonly object value;

            internal CallbackContext(object value)
            {
                this.value = value;
            }

            public TValue ReadValue<TValue>() where TValue : struct
            {
                return (TValue)value;
            }
        }
    }

    public class Vector2Control
    {
        internal Vector2 value;

        public Vector2 ReadValue()
        {
            return value;
        }
    }

    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();

        public Vector2Control position { get; } = new Vector2Control();

        // Moves the pointer that position reads; the device side moves it the same way.
        public void WarpCursorPosition(Vector2 newPosition)
        {
            position.value = newPosition;
        }
    }
}
