// Stand-in for Unity's UIBehaviour: the base of every UI component.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Empty, unlike Unity's, which adds IsActive and overridable lifecycle methods.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
