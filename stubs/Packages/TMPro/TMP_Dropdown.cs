// Stand-in for TextMeshPro's TMP_Dropdown: a list of options and the chosen index, reporting each change.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField]
            private string _text;
            [SerializeField]
            private Sprite _image;

            public OptionData(string text)
            {
                _text = text;
            }

            public OptionData(string text, Sprite image)
            {
                _text = text;
                _image = image;
            }

            public string text => _text;

            public Sprite image => _image;
        }

        [SerializeField]
        private List<OptionData> _options = new List<OptionData>();
        [SerializeField]
        private int _value;
        [SerializeField]
        private UnityEvent<int> _onValueChanged = new UnityEvent<int>();

        /// <summary>The options, the list itself (changing it changes the dropdown).</summary>
        public List<OptionData> options
        {
            get => _options;
            set => _options = value;
        }

        /// <summary>
        /// The chosen option's index, clamped to the options; a change raises onValueChanged with it.
        /// Ignored while there are no options.
        /// </summary>
        public int value
        {
            get => _value;
            set
            {
                if (_options.Count == 0)
                {
                    return;
                }

                int clamped = Mathf.Clamp(value, 0, _options.Count - 1);
                if (_value == clamped)
                {
                    return;
                }

                _value = clamped;
                _onValueChanged.Invoke(clamped);
            }
        }

        public UnityEvent<int> onValueChanged => _onValueChanged;

        public void AddOptions(List<OptionData> options)
        {
            _options.AddRange(options);
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
            {
                _options.Add(new OptionData(option));
            }
        }
    }
}
