// Stand-in for Photon Realtime's RaiseEventOptions and ReceiverGroup: who receives a raised event.
namespace Photon.Realtime
{
    public enum ReceiverGroup
    {
        Others = 0,
        All = 1,
    }

    public class RaiseEventOptions
    {
        public ReceiverGroup Receivers { get; set; }
    }
}
