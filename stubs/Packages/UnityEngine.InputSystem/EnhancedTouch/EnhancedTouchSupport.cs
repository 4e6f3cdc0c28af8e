// Stand-in for the Input System's EnhancedTouchSupport: switches the EnhancedTouch finger events on and off
// (counted: each Enable needs its own Disable).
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
