// Stand-in for Photon Realtime's TypedLobby: the lobby a room is listed in (the game always passes null: the default lobby).
namespace Photon.Realtime
{
    public class TypedLobby
    {
    }
}
