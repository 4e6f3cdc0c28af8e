// Stand-in for Unity's Canvas: the root of a UI; while disabled, nothing under it is shown or clicked.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
    }
}
