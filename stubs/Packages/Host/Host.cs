// Stand-in only: the host's part, which the Unity player, the operating system and the Photon server do for
// the game in Unity. The start and the tests call it; the game's scripts in src never do.
// Each stand-in adds its own part to this class in a file of its own folder (Host.<Part>.cs).
namespace StandIn
{
    public static partial class Host
    {
    }
}
