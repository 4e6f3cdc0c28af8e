// Stand-in for Photon Realtime's LoadBalancingClient and LoadBalancingPeer: the client's connection, reached
// through PhotonNetwork.NetworkingClient.
using Photon.Pun;

namespace Photon.Realtime
{
    public class LoadBalancingClient
    {
        public LoadBalancingPeer LoadBalancingPeer { get; } = new LoadBalancingPeer();
    }

    public class LoadBalancingPeer
    {
        /// <summary>Sends only acknowledgements, to keep the connection alive: something goes out only while online.</summary>
        public bool SendAcksOnly() => PhotonNetwork.IsConnected && !PhotonNetwork.OfflineMode;
    }
}
