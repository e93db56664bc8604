// Stand-in for UnityEngine.Sprite: a rectangle of a texture with a pivot, as Image shows it.
namespace UnityEngine
{
    /// <summary>A region of a texture used by UI images (Unity's Sprite).</summary>
    public sealed class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect = new Rect(0f, 0f, 64f, 64f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        float m_PixelsPerUnit = 100f;

        /// <summary>Blank sprite (a placeholder asset) of 64x64 pixels.</summary>
        public Sprite() { }

        /// <summary>Sprite showing rect of texture; pivot is relative to the rect (0..1).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.m_Texture = texture;
            s.m_Rect = rect;
            s.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.m_PixelsPerUnit = pixelsPerUnit;
            if (texture != null)
                s.name = texture.name;
            return s;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        /// <summary>The texture the sprite shows; a blank placeholder sprite makes one of its own size.</summary>
        public Texture2D texture
        {
            get
            {
                if (ReferenceEquals(m_Texture, null))
                {
                    m_Texture = new Texture2D((int)m_Rect.width, (int)m_Rect.height);
                    m_Texture.name = name;
                }
                return m_Texture;
            }
        }

        /// <summary>Region of the texture in pixels.</summary>
        public Rect rect { get { return m_Rect; } }

        /// <summary>Region of the texture in pixels.</summary>
        public Rect textureRect { get { return m_Rect; } }

        /// <summary>Pivot in pixels from the rect's corner.</summary>
        public Vector2 pivot { get { return m_Pivot; } }

        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
    }
}
