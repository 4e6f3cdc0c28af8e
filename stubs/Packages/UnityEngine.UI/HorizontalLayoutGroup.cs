// Stand-in for Unity's HorizontalLayoutGroup: holds its spacing; children are not laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class HorizontalLayoutGroup : UIBehaviour
    {
        [SerializeField]
        private float _spacing;

        public float spacing
        {
            get => _spacing;
            set => _spacing = value;
        }
    }
}
