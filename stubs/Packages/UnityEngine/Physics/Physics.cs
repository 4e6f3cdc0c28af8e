// Stand-in for Unity's Physics: gravity, and rays cast against the colliders' world bounds. Every object sits on the
// Default layer (0), as nothing sets another; as in Unity, a ray starting inside a collider does not hit it.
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

        /// <summary>The nearest enabled collider of an active object whose bounds the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            if ((layerMask & 1) == 0) return false;
            float nearest = maxDistance;
            Vector3 o = ray.origin, d = ray.direction;
            foreach (Object found in Object.FindActive(typeof(Collider)))
            {
                Collider collider = (Collider)found;
                if (!collider.enabled) continue;
                Bounds box = collider.bounds;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                if (Slab(o.x, d.x, box.min.x, box.max.x, ref enter, ref exit)
                    && Slab(o.y, d.y, box.min.y, box.max.y, ref enter, ref exit)
                    && Slab(o.z, d.z, box.min.z, box.max.z, ref enter, ref exit)
                    && enter >= 0f && enter <= exit && enter <= nearest)
                {
                    nearest = enter;
                    hitInfo.m_Collider = collider;
                }
            }
            return hitInfo.m_Collider != null;
        }

        // Narrows the distances along the ray at which it is between min and max on one axis; false if it never is.
        private static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
        {
            if (direction == 0f) return origin >= min && origin <= max;
            float a = (min - origin) / direction, b = (max - origin) / direction;
            enter = Mathf.Max(enter, Mathf.Min(a, b));
            exit = Mathf.Min(exit, Mathf.Max(a, b));
            return true;
        }
    }
}
