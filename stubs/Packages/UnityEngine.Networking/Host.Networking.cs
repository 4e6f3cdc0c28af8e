// Stand-in only: the host's part for web requests, letting the network catch up with the stepped frames.
using System;
using UnityEngine.Networking;

namespace StandIn
{
    public static partial class Host
    {
        /// <summary>
        /// Blocks until every web request sent has its answer or failed, up to the timeout; the requests then
        /// finish at the start of the next frame. Returns false if the timeout passed first.
        /// </summary>
        public static bool WaitForWebRequests(float timeoutSeconds = 10f)
        {
            return UnityWebRequest.WaitForAll(TimeSpan.FromSeconds(timeoutSeconds));
        }
    }
}
