// Stand-in for Unity's LayoutRebuilder: layout is not simulated, so a rebuild changes nothing.
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
