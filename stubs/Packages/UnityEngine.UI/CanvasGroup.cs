// Stand-in for Unity's CanvasGroup: the alpha of a part of the UI and whether the user can reach it.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float _alpha = 1f;
        [SerializeField]
        private bool _interactable = true;
        [SerializeField]
        private bool _blocksRaycasts = true;

        public float alpha
        {
            get => _alpha;
            set => _alpha = value;
        }

        /// <summary>Whether the controls in the group can be operated.</summary>
        public bool interactable
        {
            get => _interactable;
            set => _interactable = value;
        }

        /// <summary>Whether the pointer reaches the group's elements.</summary>
        public bool blocksRaycasts
        {
            get => _blocksRaycasts;
            set => _blocksRaycasts = value;
        }
    }
}
