// Stand-in for Unity's Sprite: a rectangle of a texture with a pivot.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        [SerializeField] private Texture2D m_Texture;
        [SerializeField] private Rect m_Rect;

        // The pivot in pixels from the rect's corner.
        [SerializeField] private Vector2 m_Pivot;

        private Sprite()
        {
        }

        public Texture2D texture => m_Texture;

        /// <summary>A sprite over the rect of the texture; the pivot is given relative to the rect (0..1).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite
        {
            m_Texture = texture,
            m_Rect = rect,
            m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
        };
    }
}
