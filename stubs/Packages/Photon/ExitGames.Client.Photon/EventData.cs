// Stand-in for Photon's ExitGames.Client.Photon.EventData: an event as it reaches IOnEventCallback targets.
namespace ExitGames.Client.Photon
{
    public class EventData
    {
        internal EventData(byte code, object customData)
        {
            Code = code;
            CustomData = customData;
        }

        public byte Code { get; }

        public object CustomData { get; }
    }
}
