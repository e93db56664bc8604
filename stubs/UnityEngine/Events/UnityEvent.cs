// Stand-in for UnityEngine.Events.UnityEvent: a list of listeners invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>Parameterless event whose Invoke calls every listener added so far (Unity's UnityEvent).</summary>
    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> m_Listeners = new List<UnityAction>();

        /// <summary>Adds a listener.</summary>
        public void AddListener(UnityAction call)
        {
            if (call != null)
                m_Listeners.Add(call);
        }

        /// <summary>Removes every registration of the listener.</summary>
        public void RemoveListener(UnityAction call)
        {
            m_Listeners.RemoveAll(l => l == call);
        }

        /// <summary>Removes all listeners added from code.</summary>
        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        /// <summary>Calls the listeners in the order they were added; a listener's exception is logged and the rest still run.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in m_Listeners.ToArray())
            {
                try
                {
                    call();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
