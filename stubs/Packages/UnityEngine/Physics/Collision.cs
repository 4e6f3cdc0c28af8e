// Stand-in for Unity's Collision: what OnCollisionEnter/Stay/Exit receive about the other body.
namespace UnityEngine
{
    public class Collision
    {
        internal Collision(Collider other)
        {
            collider = other;
        }

        public Collider collider { get; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
    }
}
