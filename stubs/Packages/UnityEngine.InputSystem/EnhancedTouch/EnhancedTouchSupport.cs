// Stand-in for the Input System's EnhancedTouchSupport: switches the finger events on and off (each Enable needs a Disable).
namespace UnityEngine.InputSystem.EnhancedTouch
{
    public static class EnhancedTouchSupport
    {
        private static int _enableCount;

        internal static bool enabled => _enableCount > 0;

        public static void Enable() => _enableCount++;

        public static void Disable()
        {
            if (_enableCount > 0)
            {
                _enableCount--;
            }
        }

        internal static void Clear() => _enableCount = 0;
    }
}
