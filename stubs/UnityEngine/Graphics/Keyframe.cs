// Stand-in for UnityEngine.Keyframe: one key of an AnimationCurve.
using System;

namespace UnityEngine
{
    /// <summary>A key of an AnimationCurve: time, value and the tangents on each side.</summary>
    [Serializable]
    public struct Keyframe
    {
        float m_Time;
        float m_Value;
        float m_InTangent;
        float m_OutTangent;
        int m_TangentMode;

        /// <summary>Key at time with value and flat tangents.</summary>
        public Keyframe(float time, float value)
        {
            m_Time = time; m_Value = value; m_InTangent = 0f; m_OutTangent = 0f; m_TangentMode = 0;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
        /// <summary>Editor tangent mode bits (left mode in bits 1-2, right mode in bits 3-4, as Unity 5 stores them).</summary>
        public int tangentMode { get { return m_TangentMode; } set { m_TangentMode = value; } }
    }
}
