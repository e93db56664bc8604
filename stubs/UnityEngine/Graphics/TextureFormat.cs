// Stand-in for UnityEngine.TextureFormat: pixel formats of Texture2D (the values the game names).
namespace UnityEngine
{
    /// <summary>Pixel format of a Texture2D (Unity's values).</summary>
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }
}
