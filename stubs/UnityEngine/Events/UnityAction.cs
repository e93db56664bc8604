// Stand-in for UnityEngine.Events.UnityAction: the listener delegates of UnityEvent.
namespace UnityEngine.Events
{
    /// <summary>Parameterless listener of a UnityEvent.</summary>
    public delegate void UnityAction();

    /// <summary>One-argument listener of a UnityEvent&lt;T0&gt;.</summary>
    public delegate void UnityAction<T0>(T0 arg0);
}
