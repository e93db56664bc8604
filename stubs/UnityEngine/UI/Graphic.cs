// Stand-in for UnityEngine.UI.Graphic: the base of drawn UI elements, keeping colour and material.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Base of the drawn UI elements (Text, Image). Nothing is drawn headless; colour and material are kept.
    /// Unlike Unity's, the class is not abstract, so a blank placeholder can stand for "some graphic".
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        static Material s_DefaultUI;

        [SerializeField] Color m_Color = Color.white;
        Material m_Material;
        [SerializeField] bool m_RaycastTarget = true;

        /// <summary>The material UI elements use when none is set.</summary>
        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null)
                {
                    s_DefaultUI = new Material(Shader.Find("UI/Default"));
                    s_DefaultUI.name = "Default UI Material";
                }
                return s_DefaultUI;
            }
        }

        /// <summary>Tint of the element.</summary>
        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>The material set on the element, else the default UI material.</summary>
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { m_Material = value; }
        }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

        /// <summary>Whether the element catches pointer events.</summary>
        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        /// <summary>The element's RectTransform.</summary>
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>Sizes the element to its content's natural size (nothing to do for a plain graphic).</summary>
        public virtual void SetNativeSize() { }
    }
}
