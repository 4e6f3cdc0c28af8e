// Stand-in for Unity's IEndDragHandler: a component told when a drag on its object ends.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unlike Unity's, this interface does not extend IEventSystemHandler.
    /// </summary>
    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
