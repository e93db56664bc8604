// Stand-in for UnityEngine.TrailRenderer: a trail behind a moving object, kept as its settings.
namespace UnityEngine
{
    /// <summary>Draws a trail behind its object; headless it keeps its settings.</summary>
    public sealed class TrailRenderer : Renderer
    {
        float m_Time = 5f;
        float m_StartWidth = 1f;
        float m_EndWidth = 1f;

        /// <summary>How long a trail point lives, in seconds.</summary>
        public float time { get { return m_Time; } set { m_Time = value; } }

        public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }

        public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }

        /// <summary>Removes the trail drawn so far (headless there is none).</summary>
        public void Clear() { }
    }
}
