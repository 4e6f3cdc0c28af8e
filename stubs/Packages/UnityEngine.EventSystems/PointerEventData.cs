// Stand-in for Unity's PointerEventData: the pointer event passed to the handlers (the host makes them).
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        internal PointerEventData()
        {
        }
    }
}
