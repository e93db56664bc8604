// Stand-in for UnityEngine.Renderer: the drawing component, kept as its materials and switches.
namespace UnityEngine
{
    /// <summary>
    /// Base of the renderers. Nothing is drawn headless; the renderer keeps its materials (one blank material
    /// named after its object when none was given, as the prefab would hold one) and hands out per-renderer
    /// copies through materials/material as Unity does.
    /// </summary>
    public class Renderer : Component
    {
        Material[] m_Materials;
        bool m_Enabled = true;

        /// <summary>Whether the renderer draws.</summary>
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        Material[] Shared()
        {
            if (m_Materials == null)
            {
                Material m = new Material();
                m.name = name;
                m_Materials = new Material[] { m };
            }
            return m_Materials;
        }

        /// <summary>Replaces each material that is not yet this renderer's own copy by such a copy.</summary>
        void Instance()
        {
            Material[] shared = Shared();
            for (int i = 0; i < shared.Length; i++)
            {
                if (shared[i] == null || ReferenceEquals(shared[i].m_InstanceOwner, this)) continue;
                Material copy = new Material(shared[i]);
                copy.name = shared[i].name + " (Instance)";
                copy.m_InstanceOwner = this;
                shared[i] = copy;
            }
        }

        /// <summary>This renderer's own copies of its materials (made on first use).</summary>
        public Material[] materials
        {
            get
            {
                Instance();
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>This renderer's own copy of its first material.</summary>
        public Material material
        {
            get
            {
                Instance();
                return m_Materials.Length > 0 ? m_Materials[0] : null;
            }
            set
            {
                Material[] shared = Shared();
                if (shared.Length == 0) m_Materials = new Material[] { value };
                else shared[0] = value;
            }
        }
    }
}
