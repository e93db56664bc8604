// Stand-in for UnityEngine.NavMeshObstacle and NavMeshObstacleShape (in UnityEngine, as in Unity 5.3/5.4).
namespace UnityEngine
{
    /// <summary>Shape of a NavMeshObstacle.</summary>
    public enum NavMeshObstacleShape
    {
        Capsule = 0,
        Box = 1
    }

    /// <summary>An obstacle that navigation agents avoid; headless there is no navigation mesh, so it keeps its settings.</summary>
    public sealed class NavMeshObstacle : Behaviour
    {
        NavMeshObstacleShape m_Shape = NavMeshObstacleShape.Box;
        float m_Radius = 0.5f;
        bool m_Carving;
        bool m_CarveOnlyStationary = true;

        public NavMeshObstacleShape shape { get { return m_Shape; } set { m_Shape = value; } }

        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        public bool carving { get { return m_Carving; } set { m_Carving = value; } }

        public bool carveOnlyStationary { get { return m_CarveOnlyStationary; } set { m_CarveOnlyStationary = value; } }
    }
}
