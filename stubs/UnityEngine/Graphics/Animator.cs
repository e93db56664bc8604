// Stand-in for UnityEngine.Animator: controller, speed, parameters and triggers kept as values.
namespace UnityEngine
{
    /// <summary>
    /// The Mecanim animation component. Headless there is no state machine: the controller, speed, modes and
    /// parameters are kept; a trigger stays set until the next Update consumes it.
    /// </summary>
    public class Animator : Behaviour
    {
        RuntimeAnimatorController m_Controller;
        float m_Speed = 1f;
        AnimatorCullingMode m_CullingMode = AnimatorCullingMode.AlwaysAnimate;
        AnimatorUpdateMode m_UpdateMode = AnimatorUpdateMode.Normal;
        ValueTable<float> m_Floats = new ValueTable<float>();
        ValueTable<bool> m_Bools = new ValueTable<bool>();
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

        public void ResetTrigger(string name) { m_Triggers.Remove(name); }

        public void SetBool(string name, bool value) { m_Bools.Set(name, value); }

        public bool GetBool(string name)
        {
            bool v;
            return m_Bools.TryGet(name, out v) && v;
        }

        public void SetFloat(string name, float value) { m_Floats.Set(name, value); }

        public float GetFloat(string name)
        {
            float v;
            return m_Floats.TryGet(name, out v) ? v : 0f;
        }

        public void SetInteger(string name, int value) { m_Floats.Set(name, value); }

        public int GetInteger(string name) { return (int)GetFloat(name); }

        /// <summary>Evaluates the animator by deltaTime: headless this consumes the set triggers.</summary>
        public void Update(float deltaTime)
        {
            m_Triggers.Clear();
        }
    }
}
