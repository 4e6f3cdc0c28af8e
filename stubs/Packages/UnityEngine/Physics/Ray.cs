// Stand-in for Unity's Ray and RaycastHit: a ray with a normalised direction, and what a cast hit.
namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }

        public override string ToString() => $"Origin: {origin}, Dir: {direction}";
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Transform transform => m_Collider != null ? m_Collider.transform : null;
    }
}
