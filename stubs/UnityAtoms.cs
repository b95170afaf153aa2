// Stand-in for Unity Atoms (namespace UnityAtoms.BaseAtoms), which no registry here serves: a small
// working replacement with only the members that src/, the example and the tests call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityAtoms.BaseAtoms
{
    public class AtomEvent<T> : ScriptableObject
    {
        private Action handlers;
        private Action<T> valueHandlers;

        public void Register(Action handler) => handlers += handler;
        public void Register(Action<T> handler) => valueHandlers += handler;
        public void Unregister(Action handler) => handlers -= handler;
        public void Unregister(Action<T> handler) => valueHandlers -= handler;

        public void UnregisterAll()
        {
            handlers = null;
            valueHandlers = null;
        }

        public void Raise(T value)
        {
            valueHandlers?.Invoke(value);
            handlers?.Invoke();
        }
    }

    public class AtomVariable<T> : ScriptableObject
    {
        private T value;

        // Raised with the new value, only when the value really changes.
        public AtomEvent<T> Changed = new AtomEvent<T>();

        public T Value
        {
            get => value;
            set => SetValue(value);
        }

        public void SetValue(T newValue)
        {
            if (EqualityComparer<T>.Default.Equals(value, newValue))
            {
                return;
            }
            value = newValue;
            Changed.Raise(newValue);
        }
    }

    public class FloatVariable : AtomVariable<float> { }
    public class IntVariable : AtomVariable<int> { }
    public class BoolVariable : AtomVariable<bool> { }
    public class Vector2Variable : AtomVariable<Vector2> { }
    public class Vector3Variable : AtomVariable<Vector3> { }
    public class QuaternionVariable : AtomVariable<Quaternion> { }

    public class FloatEvent : AtomEvent<float> { }
    public class IntEvent : AtomEvent<int> { }
    public class Vector2Event : AtomEvent<Vector2> { }

    // A float read from and written to the variable it is bound to, or else a constant it holds.
    public class FloatReference
    {
        private readonly FloatVariable variable;
        private float constant;

        public FloatReference(float constant)
        {
            this.constant = constant;
        }

        public FloatReference(FloatVariable variable)
        {
            this.variable = variable;
        }

        public float Value
        {
            get => variable != null ? variable.Value : constant;
            set
            {
                if (variable != null)
                {
                    variable.Value = value;
                }
                else
                {
                    constant = value;
                }
            }
        }
    }
}
