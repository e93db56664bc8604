// Stand-in for UnityEngine.Texture: the base of image assets, holding only a size.
namespace UnityEngine
{
    /// <summary>Base of texture assets; headless it only keeps its pixel size.</summary>
    public class Texture : Object
    {
        /// <summary>Width in pixels.</summary>
        internal int m_Width = 64;
        /// <summary>Height in pixels.</summary>
        internal int m_Height = 64;

        /// <summary>Blank texture (a placeholder asset).</summary>
        public Texture() { }

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }
}
