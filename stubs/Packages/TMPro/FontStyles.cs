// Stand-in for TextMeshPro's FontStyles: style flags of a text.
namespace TMPro
{
    [System.Flags]
    public enum FontStyles
    {
        Normal = 0,
        Bold = 1,
        Strikethrough = 64
    }
}
