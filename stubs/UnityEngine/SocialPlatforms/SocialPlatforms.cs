// Stand-in for the UnityEngine.SocialPlatforms namespace: the game imports it but uses none of its types.
namespace UnityEngine.SocialPlatforms
{
    /// <summary>Keeps the namespace present in the assembly (an empty namespace leaves no trace in metadata).</summary>
    internal static class NamespaceAnchor
    {
    }
}
