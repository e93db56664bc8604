// Stand-in for UnityEngine.AudioListener: the ears of the scene (nothing is heard headless).
namespace UnityEngine
{
    /// <summary>The scene's listener; headless it has no state beyond being a component.</summary>
    public sealed class AudioListener : Behaviour
    {
    }
}
