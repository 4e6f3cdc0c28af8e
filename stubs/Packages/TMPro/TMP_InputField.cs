// Stand-in for TextMeshPro's TMP_InputField: an editable text that reports each change and the end of an edit.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [SerializeField]
        private string _text = "";
        [SerializeField]
        private UnityEvent<string> _onValueChanged = new UnityEvent<string>();
        [SerializeField]
        private UnityEvent<string> _onEndEdit = new UnityEvent<string>();

        /// <summary>The text (null reads as empty); a change raises onValueChanged with the new text.</summary>
        public string text
        {
            get => _text;
            set
            {
                value ??= "";
                if (_text == value)
                {
                    return;
                }

                _text = value;
                _onValueChanged.Invoke(value);
            }
        }

        public UnityEvent<string> onValueChanged => _onValueChanged;

        /// <summary>Raised with the text when the user ends an edit (the host's EndEdit).</summary>
        public UnityEvent<string> onEndEdit => _onEndEdit;
    }
}
