// Stand-in for Unity's Slider: a value kept within its range that reports each change.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField]
        private float _minValue;
        [SerializeField]
        private float _maxValue = 1f;
        [SerializeField]
        private float _value;
        [SerializeField]
        private UnityEvent<float> _onValueChanged = new UnityEvent<float>();

        /// <summary>The value, clamped to the range; a change raises onValueChanged with the new value.</summary>
        public float value
        {
            get => _value;
            set
            {
                float clamped = Mathf.Clamp(value, _minValue, _maxValue);
                if (_value == clamped)
                {
                    return;
                }

                _value = clamped;
                _onValueChanged.Invoke(clamped);
            }
        }

        /// <summary>The lower end of the range; the value is clamped to the new range.</summary>
        public float minValue
        {
            get => _minValue;
            set
            {
                _minValue = value;
                this.value = _value;
            }
        }

        /// <summary>The upper end of the range; the value is clamped to the new range.</summary>
        public float maxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                this.value = _value;
            }
        }

        public UnityEvent<float> onValueChanged => _onValueChanged;
    }
}
