// Stand-in for Unity's RectTransform: a Transform with a rectangle laid out against its parent's by anchors.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            /// <summary>
            /// Only the horizontal axis is defined in this stub, unlike Unity, whose Axis also has
            /// Vertical = 1.
            /// </summary>
            Horizontal = 0,
        }

        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        public Vector2 sizeDelta
        {
            get => m_SizeDelta;
            set => m_SizeDelta = value;
        }

        /// <summary>The pivot's position relative to the anchors' reference point.</summary>
        public Vector2 anchoredPosition
        {
            get
            {
                Vector2 reference = AnchorReference();
                return new Vector2(m_LocalPosition.x - reference.x, m_LocalPosition.y - reference.y);
            }
            set
            {
                Vector2 reference = AnchorReference();
                m_LocalPosition = new Vector3(reference.x + value.x, reference.y + value.y, m_LocalPosition.z);
            }
        }

        /// <summary>The rectangle in local space, around the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 parentSize = ParentRect().size;
            Vector2 sizeDelta = m_SizeDelta;
            sizeDelta[i] = size - parentSize[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            m_SizeDelta = sizeDelta;
        }

        internal void CopyRect(RectTransform from)
        {
            m_AnchorMin = from.m_AnchorMin;
            m_AnchorMax = from.m_AnchorMax;
            m_Pivot = from.m_Pivot;
            m_SizeDelta = from.m_SizeDelta;
        }

        private Vector2 Size()
        {
            Vector2 parentSize = ParentRect().size;
            return new Vector2(
                m_SizeDelta.x + parentSize.x * (m_AnchorMax.x - m_AnchorMin.x),
                m_SizeDelta.y + parentSize.y * (m_AnchorMax.y - m_AnchorMin.y));
        }

        private Rect ParentRect() => m_Parent is RectTransform parentRect ? parentRect.rect : Rect.zero;

        private Vector2 AnchorReference()
        {
            Rect parentRect = ParentRect();
            return new Vector2(
                parentRect.x + parentRect.width * Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x),
                parentRect.y + parentRect.height * Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
        }
    }
}
