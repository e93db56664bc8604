// Stand-in for UnityEngine.ParticleSystemRenderer: the renderer of a particle system.
namespace UnityEngine
{
    /// <summary>Renders a particle system; headless only the Renderer state.</summary>
    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
