// Stand-in for the Input System's EnhancedTouch.Touch: a touch's state, and the finger events while EnhancedTouch is enabled.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem.EnhancedTouch
{
    public struct Touch
    {
        private static readonly Dictionary<int, Finger> _fingers = new Dictionary<int, Finger>();

        internal Touch(Vector2 screenPosition)
        {
            this.screenPosition = screenPosition;
        }

        public static event Action<Finger> onFingerDown;
        public static event Action<Finger> onFingerMove;
        public static event Action<Finger> onFingerUp;

        /// <summary>
        /// Only the position is kept; the Input System's Touch also reports phase, touch id, time
        /// and pressure.
        /// </summary>
        public Vector2 screenPosition { get; }

        internal static void Down(int touchId, Vector2 screenPosition)
        {
            if (!_fingers.TryGetValue(touchId, out Finger finger))
            {
                finger = new Finger();
                _fingers.Add(touchId, finger);
            }
            finger.currentTouch = new Touch(screenPosition);
            if (EnhancedTouchSupport.enabled)
            {
                onFingerDown?.Invoke(finger);
            }
        }

        internal static void Move(int touchId, Vector2 screenPosition)
        {
            if (_fingers.TryGetValue(touchId, out Finger finger))
            {
                finger.currentTouch = new Touch(screenPosition);
                if (EnhancedTouchSupport.enabled)
                {
                    onFingerMove?.Invoke(finger);
                }
            }
        }

        internal static void Up(int touchId)
        {
            if (_fingers.TryGetValue(touchId, out Finger finger) && EnhancedTouchSupport.enabled)
            {
                onFingerUp?.Invoke(finger);
            }
        }

        internal static void Clear()
        {
            _fingers.Clear();
            onFingerDown = null;
            onFingerMove = null;
            onFingerUp = null;
        }
    }
}
