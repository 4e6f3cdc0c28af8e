// Stand-in for Unity's Physics: gravity, and casts that hit nothing, as no collision shapes are simulated.
namespace UnityEngine
{
    public static class Physics
    {
        private static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);

        static Physics()
        {
            EngineLoop.Reset += () => gravity = DefaultGravity;
        }

        public static Vector3 gravity { get; set; } = DefaultGravity;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            return false;
        }
    }
}
