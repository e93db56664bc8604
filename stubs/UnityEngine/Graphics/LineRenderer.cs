// Stand-in for UnityEngine.LineRenderer: a polyline whose points are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Draws a line through its points; headless it keeps the points.</summary>
    public sealed class LineRenderer : Renderer
    {
        List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, new Vector3(0f, 0f, 1f) };
        bool m_UseWorldSpace = true;

        public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }

        /// <summary>Number of points.</summary>
        public int numPositions
        {
            get { return m_Positions.Count; }
            set
            {
                int n = value < 0 ? 0 : value;
                while (m_Positions.Count > n) m_Positions.RemoveAt(m_Positions.Count - 1);
                while (m_Positions.Count < n) m_Positions.Add(Vector3.zero);
            }
        }

        /// <summary>Old name of numPositions.</summary>
        public void SetVertexCount(int count) { numPositions = count; }

        /// <summary>Sets point index (ignored when out of range, as Unity does after logging).</summary>
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Count)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return index >= 0 && index < m_Positions.Count ? m_Positions[index] : Vector3.zero;
        }
    }
}
