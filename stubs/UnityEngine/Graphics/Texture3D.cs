// Stand-in for UnityEngine.Texture3D: a volume texture (the game only names the type).
namespace UnityEngine
{
    /// <summary>A 3D texture; headless it keeps only its size.</summary>
    public sealed class Texture3D : Texture
    {
        /// <summary>Blank texture (a placeholder asset).</summary>
        public Texture3D() { }
    }
}
