// Stand-in for UnityEngine.AnimatorCullingMode and UnityEngine.AnimatorUpdateMode (Unity's values).
namespace UnityEngine
{
    /// <summary>Whether an Animator animates while off screen.</summary>
    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        CullCompletely = 2
    }

    /// <summary>Which clock drives an Animator.</summary>
    public enum AnimatorUpdateMode
    {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2
    }
}
