// Stand-in for the Input System's update: each frame start applies the host's queued input, then updates the enabled actions.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.EnhancedTouch;

namespace UnityEngine.InputSystem
{
    internal static class InputSystemState
    {
        private static readonly Queue<Action> _queued = new Queue<Action>();
        private static readonly HashSet<string> _pressedKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static readonly List<InputAction> _enabledActions = new List<InputAction>();

        static InputSystemState()
        {
            EngineLoop.FrameStarted += Update;
            EngineLoop.Reset += Clear;
        }

        internal static void Queue(Action inputEvent) => _queued.Enqueue(inputEvent);

        internal static void SetKey(string keyName, bool pressed)
        {
            if (pressed)
            {
                _pressedKeys.Add(keyName);
            }
            else
            {
                _pressedKeys.Remove(keyName);
            }
        }

        internal static bool IsPressed(string keyName) => _pressedKeys.Contains(keyName);

        internal static void Enable(InputAction action)
        {
            if (!_enabledActions.Contains(action))
            {
                _enabledActions.Add(action);
            }
        }

        internal static void Disable(InputAction action) => _enabledActions.Remove(action);

        private static void Update()
        {
            while (_queued.Count > 0)
            {
                _queued.Dequeue()();
            }
            foreach (InputAction action in _enabledActions.ToArray())
            {
                action.UpdateValue();
            }
        }

        private static void Clear()
        {
            _queued.Clear();
            _pressedKeys.Clear();
            _enabledActions.Clear();
            Touch.Clear();
            EnhancedTouchSupport.Clear();
        }
    }
}
