// Stand-in for UnityEngine.Events.UnityEvent<T0>: a list of one-argument listeners invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>One-argument event whose Invoke calls every listener added so far (Unity's UnityEvent&lt;T0&gt;).</summary>
    [Serializable]
    public abstract class UnityEvent<T0>
    {
        List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            if (call != null)
                m_Listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            m_Listeners.RemoveAll(l => l == call);
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        /// <summary>Calls the listeners in the order they were added; a listener's exception is logged and the rest still run.</summary>
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_Listeners.ToArray())
            {
                try
                {
                    call(arg0);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
