/*
 * Recomputes the tangents of an AnimationCurve's keyframes from the tangent mode stored on each
 * key, which KeyframeUtil.GetKeyTangentMode reads per side (0 for in, 1 for out). A Linear side
 * gets the straight-line slope toward its neighboring key. Keys with either side Smooth are passed
 * to AnimationCurve.SmoothTangents.
 */
using UnityEngine;

namespace CurveExtended
{
    #region CurveExtension
    public static class CurveExtension
    {
        /// <summary>
        /// 해당 Curve의 모든 LinearTangent를 갱신한다.
        /// </summary>
        public static void UpdateAllLinearTangents(this AnimationCurve curve)
        {
            for (int i = 0; i < curve.keys.Length; ++i)
            {
                // Times are not changed here, so MoveKey leaves every key at its index and later
                // iterations read the updated neighbors.
                UpdateTangentsFromMode(curve, i);
            }
        }

        /// <summary>
        /// 해당 Curve의 index번째 KeyFrame Tangent를 갱신한다.
        /// </summary>
        public static void UpdateTangentsFromMode(AnimationCurve curve, int index)
        {
            // boundary check
            if (index < 0 || index >= curve.length)
            {
                return;
            }

            Keyframe keyframe = curve[index];

            // The first key has no previous neighbor, so its in-tangent is left as it was.
            if (KeyframeUtil.GetKeyTangentMode(keyframe, 0) == TangentMode.Linear && index >= 1)
            {
                keyframe.inTangent = CalculateLinearTangent(curve, index, index - 1);
                curve.MoveKey(index, keyframe);
            }

            // keyframe still carries the new inTangent, so this second MoveKey keeps both
            // tangents.
            if (KeyframeUtil.GetKeyTangentMode(keyframe, 1) == TangentMode.Linear && index + 1 < curve.length)
            {
                keyframe.outTangent = CalculateLinearTangent(curve, index, index + 1);
                curve.MoveKey(index, keyframe);
            }

            if (KeyframeUtil.GetKeyTangentMode(keyframe, 0) == TangentMode.Smooth ||
                KeyframeUtil.GetKeyTangentMode(keyframe, 1) == TangentMode.Smooth)
            {
                // A weight of 0 is passed to SmoothTangents for this key.
                curve.SmoothTangents(index, 0f);
            }
        }

        static float CalculateLinearTangent(AnimationCurve curve, int index, int toIndex)
        {
            // Slope between the two keys, so swapping them gives the same result: for (time 2,
            // value 5) and (time 1, value 3) it is (5-3)/(2-1) = 2.
            return (curve[index].value - curve[toIndex].value)/(curve[index].time - curve[toIndex].time);
        }
    }

    #endregion
}
