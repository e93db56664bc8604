// Stand-in for UnityEngine.MeshRenderer: a renderer of a mesh (no extra state headless).
namespace UnityEngine
{
    /// <summary>Renders a mesh; headless only the Renderer state.</summary>
    public class MeshRenderer : Renderer
    {
    }
}
