// Stand-in for Unity's Toggle: an on/off control that reports each change of its state.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [SerializeField]
        private bool _isOn;
        [SerializeField]
        private UnityEvent<bool> _onValueChanged = new UnityEvent<bool>();

        /// <summary>The state; setting a different one raises onValueChanged with it.</summary>
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value)
                {
                    return;
                }

                _isOn = value;
                _onValueChanged.Invoke(value);
            }
        }

        public UnityEvent<bool> onValueChanged => _onValueChanged;
    }
}
