// Stand-in for UnityEngine.Behaviour: a component that can be enabled or disabled.
using System;

namespace UnityEngine
{
    /// <summary>A component that can be switched on and off; switching sends OnEnable/OnDisable to scripts.</summary>
    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject != null) Engine.RefreshComponent(this);
            }
        }

        /// <summary>Enabled and on a GameObject that is active in the hierarchy.</summary>
        public bool isActiveAndEnabled
        {
            get { return m_Enabled && m_GameObject != null && !m_Destroyed && m_GameObject.activeInHierarchy; }
        }
    }
}
