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
        /// <summary>True once m_Materials holds this renderer's own instances.</summary>
        bool m_Instanced;
        bool m_Enabled = true;
        int m_SortingOrder;
        string m_SortingLayerName = "Default";

        /// <summary>Whether the renderer draws.</summary>
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }

        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }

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

        void Instance()
        {
            Material[] shared = Shared();
            if (m_Instanced) return;
            for (int i = 0; i < shared.Length; i++)
            {
                if (shared[i] == null) continue;
                Material copy = new Material(shared[i]);
                copy.name = shared[i].name + " (Instance)";
                shared[i] = copy;
            }
            m_Instanced = true;
        }

        /// <summary>This renderer's own copies of its materials (made on first use).</summary>
        public Material[] materials
        {
            get
            {
                Instance();
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
                m_Instanced = true;
            }
        }

        /// <summary>This renderer's own copy of its first material.</summary>
        public Material material
        {
            get
            {
                Instance();
                return m_Materials.Length > 0 ? m_Materials[0] : null;
            }
            set { SetFirst(value, true); }
        }

        /// <summary>The materials as assigned, shared with other renderers.</summary>
        public Material[] sharedMaterials
        {
            get { return (Material[])Shared().Clone(); }
            set
            {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
                m_Instanced = false;
            }
        }

        /// <summary>The first material as assigned, shared with other renderers.</summary>
        public Material sharedMaterial
        {
            get
            {
                Material[] shared = Shared();
                return shared.Length > 0 ? shared[0] : null;
            }
            set { SetFirst(value, false); }
        }

        void SetFirst(Material value, bool owned)
        {
            Material[] shared = Shared();
            if (shared.Length == 0) m_Materials = new Material[] { value };
            else shared[0] = value;
            m_Instanced = owned && m_Materials.Length == 1;
        }
    }
}
