// Stand-in for UnityEngine.AudioHighPassFilter: a filter component whose settings are kept as values.
namespace UnityEngine
{
    /// <summary>High-pass filter on an audio source; headless it only keeps its settings.</summary>
    public sealed class AudioHighPassFilter : Behaviour
    {
        float m_CutoffFrequency = 5000f;

        public float cutoffFrequency { get { return m_CutoffFrequency; } set { m_CutoffFrequency = value; } }
    }
}
