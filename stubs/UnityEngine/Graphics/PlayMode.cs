// Stand-in for UnityEngine.PlayMode: whether Animation.Play stops the other states.
namespace UnityEngine
{
    /// <summary>How Animation.Play treats the other animations (Unity's values).</summary>
    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }
}
