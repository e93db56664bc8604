// Part of the Unity stand-in: a small name→value table kept in lists, so that Instantiate's clone copies it.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Values by name (material properties, animator parameters); list-backed so clones get their own copy.</summary>
    internal sealed class ValueTable<T>
    {
        List<string> m_Keys = new List<string>();
        List<T> m_Values = new List<T>();

        internal void Set(string key, T value)
        {
            int i = m_Keys.IndexOf(key);
            if (i >= 0) m_Values[i] = value;
            else
            {
                m_Keys.Add(key);
                m_Values.Add(value);
            }
        }

        internal bool TryGet(string key, out T value)
        {
            int i = m_Keys.IndexOf(key);
            value = i >= 0 ? m_Values[i] : default(T);
            return i >= 0;
        }

        internal void Clear()
        {
            m_Keys.Clear();
            m_Values.Clear();
        }

        /// <summary>An independent copy.</summary>
        internal ValueTable<T> Copy()
        {
            ValueTable<T> c = new ValueTable<T>();
            c.m_Keys.AddRange(m_Keys);
            c.m_Values.AddRange(m_Values);
            return c;
        }
    }
}
