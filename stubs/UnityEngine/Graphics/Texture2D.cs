// Stand-in for UnityEngine.Texture2D: a 2D image whose size is known; LoadImage reads PNG/JPEG headers.
namespace UnityEngine
{
    /// <summary>A 2D texture. Pixels are not kept; the size follows the constructor or the loaded image.</summary>
    public class Texture2D : Texture
    {
        /// <summary>Blank texture (a placeholder asset).</summary>
        public Texture2D() { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
        }

        /// <summary>Takes the size of a PNG or JPEG image; false (size unchanged) when the data is neither.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ImageHeader.TryGetSize(data, out w, out h))
                return false;
            m_Width = w;
            m_Height = h;
            return true;
        }
    }
}
