// Stand-in for Photon's ExitGames.Client.Photon.SendOptions: how an event is sent. Everything arrives here, in order.
namespace ExitGames.Client.Photon
{
    public struct SendOptions
    {
        public static readonly SendOptions SendReliable = new SendOptions();
    }
}
