// Stand-in for Unity's Image: holds its sprite and fill settings; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite _sprite;
        [SerializeField]
        private float _fillAmount = 1f;
        [SerializeField]
        private bool _fillClockwise = true;

        public Sprite sprite
        {
            get => _sprite;
            set => _sprite = value;
        }

        /// <summary>The filled part, from 0 to 1.</summary>
        public float fillAmount
        {
            get => _fillAmount;
            set => _fillAmount = Mathf.Clamp01(value);
        }

        public bool fillClockwise
        {
            get => _fillClockwise;
            set => _fillClockwise = value;
        }
    }
}
