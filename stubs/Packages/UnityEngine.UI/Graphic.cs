// Stand-in for Unity's Graphic: a UI element's colour and rect; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color _color = Color.white;

        public virtual Color color
        {
            get => _color;
            set => _color = value;
        }

        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>Fades the drawn alpha over the duration. Drawing is not simulated, so nothing changes.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
        }

        /// <summary>Builds the element's mesh for the canvas. Nothing is drawn, so nothing calls it.</summary>
        protected virtual void UpdateGeometry()
        {
        }
    }
}
