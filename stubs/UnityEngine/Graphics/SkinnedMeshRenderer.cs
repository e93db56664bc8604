// Stand-in for UnityEngine.SkinnedMeshRenderer: a renderer of a skinned mesh with its root bone.
namespace UnityEngine
{
    /// <summary>Renders a skinned mesh; headless it keeps its root bone.</summary>
    public class SkinnedMeshRenderer : Renderer
    {
        Transform m_RootBone;

        public Transform rootBone { get { return m_RootBone; } set { m_RootBone = value; } }
    }
}
