// Stand-in for UnityEngine.RaycastHit: what Physics.Raycast met.
namespace UnityEngine
{
    /// <summary>The result of a ray cast: the collider hit, where and how far.</summary>
    public struct RaycastHit
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;
        internal Collider m_Collider;

        public Vector3 point { get { return m_Point; } set { m_Point = value; } }

        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }

        public float distance { get { return m_Distance; } set { m_Distance = value; } }

        public Collider collider { get { return m_Collider; } }

        /// <summary>The transform of the collider hit.</summary>
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }
}
