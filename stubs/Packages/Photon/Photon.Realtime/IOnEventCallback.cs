// Stand-in for Photon Realtime's IOnEventCallback: a target (PhotonNetwork.AddCallbackTarget) receiving raised events.
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public interface IOnEventCallback
    {
        void OnEvent(EventData photonEvent);
    }
}
