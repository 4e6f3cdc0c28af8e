// Stand-in for the Input System's EnhancedTouch.Finger: one touch slot, kept across the touches made with it.
namespace UnityEngine.InputSystem.EnhancedTouch
{
    public class Finger
    {
        internal Finger()
        {
        }

        public Touch currentTouch { get; internal set; }

        public Vector2 screenPosition => currentTouch.screenPosition;
    }
}
