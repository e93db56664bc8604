using UnityEngine;

namespace CurveExtended
{
    /// <summary>
    /// Creates curve keys with a tangent mode per side and reads the mode back, so that
    /// CurveExtension can recompute linear tangents once all keys are in. The modes are kept in
    /// the key's tangentMode bits: left side in bits 1-2, right side in bits 3-4.
    /// </summary>
    public static class KeyframeUtil
    {
        private const int LeftShift = 1;
        private const int RightShift = 3;
        private const int ModeMask = 3;

        /// <summary>A key with the same tangent mode on both sides.</summary>
        public static Keyframe GetNew(float time, float value, TangentMode leftAndRight)
        {
            return GetNew(time, value, leftAndRight, leftAndRight);
        }

        /// <summary>
        /// A key at time with value, whose left and right tangents follow the given modes. Stepped
        /// sides get an infinite tangent (the value jumps); linear and smooth sides start flat
        /// until the curve's tangents are updated.
        /// </summary>
        public static Keyframe GetNew(float time, float value, TangentMode left, TangentMode right)
        {
            Keyframe keyframe = new Keyframe(time, value);
            keyframe.inTangent = left == TangentMode.Stepped ? float.PositiveInfinity : 0f;
            keyframe.outTangent = right == TangentMode.Stepped ? float.PositiveInfinity : 0f;
            keyframe.tangentMode = ((int)left << LeftShift) | ((int)right << RightShift);
            return keyframe;
        }

        /// <summary>The tangent mode of one side of keyframe: leftRight 0 is the left (in) side, 1 the right (out) side.</summary>
        public static TangentMode GetKeyTangentMode(Keyframe keyframe, int leftRight)
        {
            int shift = leftRight == 0 ? LeftShift : RightShift;
            return (TangentMode)((keyframe.tangentMode >> shift) & ModeMask);
        }
    }
}
