// Stand-in only: the host's part of physics, the contact data the physics engine would hand to collision messages.
using UnityEngine;

namespace StandIn
{
    public static partial class Host
    {
        /// <summary>The Collision a body receives when it touches the other collider (for Host.SendCollisionEnter/Stay/Exit).</summary>
        public static Collision NewCollision(Collider other) => new Collision(other);
    }
}
