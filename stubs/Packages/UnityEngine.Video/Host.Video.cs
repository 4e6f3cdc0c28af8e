// Stand-in only: the host's part for video, the end of a clip that the Unity player would reach.
using UnityEngine.Video;

namespace StandIn
{
    public static partial class Host
    {
        /// <summary>
        /// Plays the video player's clip to its end: if it is playing and active, it stops and raises
        /// loopPointReached. Returns whether it did.
        /// </summary>
        public static bool EndVideo(VideoPlayer player)
        {
            return player.ReachEnd();
        }
    }
}
