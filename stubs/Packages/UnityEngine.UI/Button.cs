// Stand-in for Unity's Button: a click (the host's Click) invokes onClick.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [SerializeField]
        private UnityEvent _onClick = new UnityEvent();

        public UnityEvent onClick => _onClick;
    }
}
