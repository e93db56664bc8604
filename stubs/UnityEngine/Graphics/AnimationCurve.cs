// Stand-in for UnityEngine.AnimationCurve: keys evaluated as cubic Hermite segments, as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A curve of keyframes that can be evaluated at any time (Unity's AnimationCurve).</summary>
    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> m_Keys = new List<Keyframe>();

        /// <summary>Curve with the given keys, sorted by time.</summary>
        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>Empty curve.</summary>
        public AnimationCurve() { }

        /// <summary>Copy of all keys in time order; setting replaces them (null clears).</summary>
        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys.Clear();
                if (value != null)
                    m_Keys.AddRange(value);
                m_Keys.Sort((x, y) => x.time.CompareTo(y.time));
            }
        }

        /// <summary>Number of keys.</summary>
        public int length { get { return m_Keys.Count; } }

        /// <summary>The key at index.</summary>
        public Keyframe this[int index] { get { return m_Keys[index]; } }

        /// <summary>Behaviour before the first key.</summary>
        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;

        /// <summary>Behaviour after the last key.</summary>
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        /// <summary>Adds a key with flat tangents; returns its index, or -1 when a key already has that time.</summary>
        public int AddKey(float time, float value)
        {
            return AddKey(new Keyframe(time, value));
        }

        /// <summary>Adds a key; returns its index, or -1 when a key already has that time.</summary>
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].time < key.time)
                i++;
            if (i < m_Keys.Count && m_Keys[i].time == key.time)
                return -1;
            m_Keys.Insert(i, key);
            return i;
        }

        /// <summary>Replaces the key at index with key and re-sorts; returns the key's new index (-1 if its time is taken).</summary>
        public int MoveKey(int index, Keyframe key)
        {
            Keyframe old = m_Keys[index];
            m_Keys.RemoveAt(index);
            int i = AddKey(key);
            if (i < 0)
                m_Keys.Insert(index, old);
            return i;
        }

        /// <summary>Sets the tangents of the key at index to the weighted average of its neighbour slopes.</summary>
        public void SmoothTangents(int index, float weight)
        {
            if (index < 0 || index >= m_Keys.Count)
                return;
            Keyframe k = m_Keys[index];
            bool hasPrev = index > 0;
            bool hasNext = index + 1 < m_Keys.Count;
            float slope;
            if (hasPrev && hasNext)
            {
                Keyframe p = m_Keys[index - 1];
                Keyframe n = m_Keys[index + 1];
                float inSlope = Slope(p, k);
                float outSlope = Slope(k, n);
                slope = (1f + weight) * 0.5f * inSlope + (1f - weight) * 0.5f * outSlope;
            }
            else if (hasPrev)
                slope = Slope(m_Keys[index - 1], k);
            else if (hasNext)
                slope = Slope(k, m_Keys[index + 1]);
            else
                slope = 0f;
            k.inTangent = slope;
            k.outTangent = slope;
            m_Keys[index] = k;
        }

        static float Slope(Keyframe a, Keyframe b)
        {
            float dt = b.time - a.time;
            return dt == 0f ? 0f : (b.value - a.value) / dt;
        }

        /// <summary>Value of the curve at time, applying the wrap modes outside the key range.</summary>
        public float Evaluate(float time)
        {
            int count = m_Keys.Count;
            if (count == 0)
                return 0f;
            if (count == 1)
                return m_Keys[0].value;
            float start = m_Keys[0].time;
            float end = m_Keys[count - 1].time;
            float span = end - start;
            if (time < start)
                time = Wrap(time, start, span, preWrapMode);
            else if (time > end)
                time = Wrap(time, start, span, postWrapMode);
            if (time <= start)
                return m_Keys[0].value;
            if (time >= end)
                return m_Keys[count - 1].value;
            int i = 1;
            while (m_Keys[i].time < time)
                i++;
            return Hermite(m_Keys[i - 1], m_Keys[i], time);
        }

        static float Wrap(float time, float start, float span, WrapMode mode)
        {
            if (span <= 0f)
                return start;
            float rel = time - start;
            switch (mode)
            {
                case WrapMode.Loop:
                    rel -= (float)Math.Floor(rel / span) * span;
                    return start + rel;
                case WrapMode.PingPong:
                    rel -= (float)Math.Floor(rel / (2f * span)) * 2f * span;
                    return start + (rel > span ? 2f * span - rel : rel);
                default:
                    return rel < 0f ? start : start + span;
            }
        }

        static float Hermite(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f)
                return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
                return k0.value;
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float m0 = k0.outTangent * dt;
            float m1 = k1.inTangent * dt;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * m0 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * m1;
        }
    }
}
