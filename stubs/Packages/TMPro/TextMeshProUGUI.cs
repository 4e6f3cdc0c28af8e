// Stand-in for TextMeshPro's TextMeshProUGUI: the UI text component, as a scene holds it.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
