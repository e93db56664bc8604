// Stand-in for UnityEngine.Animator: controller, speed, modes and triggers kept as values.
namespace UnityEngine
{
    /// <summary>
    /// The Mecanim animation component. Headless there is no state machine: the controller, speed, modes and
    /// triggers are kept; a trigger stays set until the next Update consumes it.
    /// </summary>
    public class Animator : Behaviour
    {
        RuntimeAnimatorController m_Controller;
        float m_Speed = 1f;
        AnimatorCullingMode m_CullingMode = AnimatorCullingMode.AlwaysAnimate;
        AnimatorUpdateMode m_UpdateMode = AnimatorUpdateMode.Normal;
        ValueTable<bool> m_Triggers = new ValueTable<bool>();

        /// <summary>The controller asset; an animator without one (a blank placeholder) gets a blank controller named after its object.</summary>
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get
            {
                if (ReferenceEquals(m_Controller, null))
                {
                    m_Controller = new RuntimeAnimatorController();
                    m_Controller.name = name;
                }
                return m_Controller;
            }
            set { m_Controller = value; }
        }

        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        public AnimatorCullingMode cullingMode { get { return m_CullingMode; } set { m_CullingMode = value; } }

        public AnimatorUpdateMode updateMode { get { return m_UpdateMode; } set { m_UpdateMode = value; } }

        public void SetTrigger(string name) { m_Triggers.Set(name, true); }

        /// <summary>Evaluates the animator by deltaTime: headless this consumes the set triggers.</summary>
        public void Update(float deltaTime)
        {
            m_Triggers.Clear();
        }
    }
}
