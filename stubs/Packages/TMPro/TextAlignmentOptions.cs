// Stand-in for TextMeshPro's TextAlignmentOptions: how a text is aligned in its rect.
namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft,
        Center,
        Justified
    }
}
