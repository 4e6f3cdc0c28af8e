// Stand-in for Unity's Selectable: the base of the UI controls a user can operate.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool _interactable = true;
        [SerializeField]
        private Graphic _targetGraphic;

        /// <summary>Whether the user can operate the control (the host's clicks and edits respect it).</summary>
        public bool interactable
        {
            get => _interactable;
            set => _interactable = value;
        }

        /// <summary>The target graphic that shows the control's state, if it is an Image.</summary>
        public Image image
        {
            get => _targetGraphic as Image;
            set => _targetGraphic = value;
        }
    }
}
