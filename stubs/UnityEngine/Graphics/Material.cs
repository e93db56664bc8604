// Stand-in for UnityEngine.Material: a shader plus named float/int/colour/texture properties, kept as values.
namespace UnityEngine
{
    /// <summary>A shader with its property values (Unity's Material); the values are stored and read back.</summary>
    public class Material : Object
    {
        Shader m_Shader;
        /// <summary>The renderer this material was copied for by Renderer.materials/material (not cloned).</summary>
        [System.NonSerialized] internal Renderer m_InstanceOwner;
        ValueTable<float> m_Floats = new ValueTable<float>();
        ValueTable<Color> m_Colors = new ValueTable<Color>();
        ValueTable<Texture> m_Textures = new ValueTable<Texture>();

        /// <summary>Blank material (a placeholder asset) with the Standard shader.</summary>
        public Material() : this(Shader.Find("Standard")) { }

        /// <summary>New material using the shader.</summary>
        public Material(Shader shader)
        {
            m_Shader = shader;
            if (shader != null)
                name = shader.name;
        }

        /// <summary>Copy of another material: same shader, name and property values.</summary>
        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            name = source.name;
            m_Floats = source.m_Floats.Copy();
            m_Colors = source.m_Colors.Copy();
            m_Textures = source.m_Textures.Copy();
        }

        /// <summary>The shader; never null for a material made here (a blank one uses "Standard").</summary>
        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        /// <summary>The "_Color" property (white when unset).</summary>
        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>The "_MainTex" property.</summary>
        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetFloat(string propertyName, float value) { m_Floats.Set(propertyName, value); }

        /// <summary>The float set under the name, or 0.</summary>
        public float GetFloat(string propertyName)
        {
            float v;
            return m_Floats.TryGet(propertyName, out v) ? v : 0f;
        }

        public void SetInt(string propertyName, int value) { m_Floats.Set(propertyName, value); }

        public void SetColor(string propertyName, Color value) { m_Colors.Set(propertyName, value); }

        /// <summary>The colour set under the name, or white.</summary>
        public Color GetColor(string propertyName)
        {
            Color c;
            return m_Colors.TryGet(propertyName, out c) ? c : Color.white;
        }

        public void SetTexture(string propertyName, Texture value) { m_Textures.Set(propertyName, value); }

        /// <summary>The texture set under the name, or null.</summary>
        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return m_Textures.TryGet(propertyName, out t) ? t : null;
        }
    }
}
