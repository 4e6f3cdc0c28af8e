// Stand-in for the Input System's InputAction: a value read from the keys its bindings name, with its callbacks.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        private readonly string _type;
        private readonly List<InputBinding> _bindings = new List<InputBinding>();
        private object _value;
        private bool _inProgress;

        internal InputAction(string name, string id, string type)
        {
            Name = name;
            Id = id;
            _type = type ?? "Value";
        }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        internal string Name { get; }
        internal string Id { get; }
        internal List<InputBinding> Bindings => _bindings;

        /// <summary>The action's current value; the default when none of its controls is actuated.</summary>
        public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(_value);

        internal void Enable() => InputSystemState.Enable(this);

        internal void Disable() => InputSystemState.Disable(this);

        /// <summary>Reads the bindings again and raises the callbacks the change calls for, as Unity does for
        /// Button (pressed past half way), Value (any actuation, each change) and PassThrough (each change) actions.</summary>
        internal void UpdateValue()
        {
            object previous = _value;
            _value = Evaluate();
            float magnitude = Magnitude(_value);
            bool changed = !Equals(previous, _value);

            if (_type == "PassThrough")
            {
                if (changed)
                {
                    performed?.Invoke(new CallbackContext(InputActionPhase.Performed, _value));
                }
                return;
            }

            // Release here uses the same 0.5 point; the Input System releases a Button only below
            // its press point times the release threshold, 0.75 by default, though with keys
            // reading only 0 or 1 both give the same result.
            bool actuated = _type == "Button" ? magnitude >= 0.5f : magnitude > 0f;
            if (!_inProgress && actuated)
            {
                _inProgress = true;
                started?.Invoke(new CallbackContext(InputActionPhase.Started, _value));
                performed?.Invoke(new CallbackContext(InputActionPhase.Performed, _value));
            }
            else if (_inProgress && !actuated)
            {
                _inProgress = false;
                canceled?.Invoke(new CallbackContext(InputActionPhase.Canceled, _value));
            }
            else if (_inProgress && changed && _type != "Button")
            {
                performed?.Invoke(new CallbackContext(InputActionPhase.Performed, _value));
            }
        }

        /// <summary>The value of the most actuated binding: 1 for a pressed key; for a "2DVector" (or "Dpad")
        /// composite a Vector2 of its up/down/left/right parts, normalized; for a "1DAxis" its positive minus negative part.</summary>
        private object Evaluate()
        {
            object best = null;
            for (int i = 0; i < _bindings.Count; i++)
            {
                InputBinding binding = _bindings[i];
                if (binding.isPartOfComposite)
                {
                    continue;
                }
                object value = null;
                if (binding.isComposite)
                {
                    var parts = new List<InputBinding>();
                    for (int j = i + 1; j < _bindings.Count && _bindings[j].isPartOfComposite; j++)
                    {
                        parts.Add(_bindings[j]);
                    }
                    value = EvaluateComposite(binding.path, parts);
                }
                else if (IsPressed(binding.path))
                {
                    value = 1f;
                }
                if (Magnitude(value) > Magnitude(best))
                {
                    best = value;
                }
            }
            return best;
        }

        private static object EvaluateComposite(string path, List<InputBinding> parts)
        {
            // Parameters after the name are dropped, so a 2DVector's mode is ignored and the
            // result is always normalized, unlike the Input System's Digital mode, which leaves
            // diagonals at length above 1.
            string composite = path.Split('(')[0].Trim();
            if (composite.Equals("2DVector", StringComparison.OrdinalIgnoreCase)
                || composite.Equals("Dpad", StringComparison.OrdinalIgnoreCase))
            {
                float x = Part(parts, "right") - Part(parts, "left");
                float y = Part(parts, "up") - Part(parts, "down");
                if (x == 0f && y == 0f)
                {
                    return null;
                }
                float length = MathF.Sqrt(x * x + y * y);
                return new Vector2(x / length, y / length);
            }
            if (composite.Equals("1DAxis", StringComparison.OrdinalIgnoreCase))
            {
                float value = Part(parts, "positive") - Part(parts, "negative");
                return value == 0f ? null : (object)value;
            }
            return null;
        }

        private static float Part(List<InputBinding> parts, string partName)
        {
            foreach (InputBinding part in parts)
            {
                if (string.Equals(part.name, partName, StringComparison.OrdinalIgnoreCase) && IsPressed(part.path))
                {
                    return 1f;
                }
            }
            return 0f;
        }

        /// <summary>Whether the key a "&lt;Keyboard&gt;/key" path names is held; other devices are never actuated.</summary>
        private static bool IsPressed(string path)
        {
            // Only keyboard paths are read here; in the Input System, bindings to gamepad, mouse
            // or touch controls actuate an action too.
            const string keyboard = "<Keyboard>/";
            return path != null && path.StartsWith(keyboard, StringComparison.OrdinalIgnoreCase)
                && InputSystemState.IsPressed(path.Substring(keyboard.Length));
        }

        private static float Magnitude(object value)
        {
            switch (value)
            {
                case float number:
                    return Math.Abs(number);
                case Vector2 vector:
                    return MathF.Sqrt(vector.x * vector.x + vector.y * vector.y);
                default:
                    return 0f;
            }
        }

        private static TValue Convert<TValue>(object value) where TValue : struct
        {
            if (value == null)
            {
                return default;
            }
            if (value is TValue typed)
            {
                return typed;
            }
            throw new InvalidOperationException(
                $"Cannot read value of type '{typeof(TValue).Name}' from a control of value type '{value.GetType().Name}'");
        }

        internal enum InputActionPhase
        {
            Started,
            Performed,
            Canceled
        }

        /// <summary>What a callback of the action receives: the phase and the value at that moment.</summary>
        public struct CallbackContext
        {
            private readonly InputActionPhase _phase;
            private readonly object _value;

            internal CallbackContext(InputActionPhase phase, object value)
            {
                _phase = phase;
                _value = value;
            }

            /// <summary>
            /// Only performed is offered here; the Input System's CallbackContext also has started,
            /// canceled, phase, action and control.
            /// </summary>
            public bool performed => _phase == InputActionPhase.Performed;

            public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(_value);
        }
    }
}
