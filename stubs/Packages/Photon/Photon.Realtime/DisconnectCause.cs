// Stand-in for Photon Realtime's DisconnectCause: why the client got disconnected.
namespace Photon.Realtime
{
    public enum DisconnectCause
    {
        DisconnectByClientLogic,
    }
}
