// Stand-in for TextMeshPro's TMP_Text: holds its text and style; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        private string _text = "";
        [SerializeField]
        private FontStyles _fontStyle = FontStyles.Normal;
        [SerializeField]
        private TextAlignmentOptions _alignment = TextAlignmentOptions.TopLeft;

        public string text
        {
            get => _text;
            // Only stores it; TextMeshPro's setter also marks layout and mesh dirty.
            set => _text = value;
        }

        public FontStyles fontStyle
        {
            get => _fontStyle;
            set => _fontStyle = value;
        }

        public TextAlignmentOptions alignment
        {
            get => _alignment;
            set => _alignment = value;
        }
    }
}
