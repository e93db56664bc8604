// Stand-in for UnityEngine.UI.MaskableGraphic: a Graphic that masks can clip.
namespace UnityEngine.UI
{
    /// <summary>A graphic that a parent Mask can clip.</summary>
    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] bool m_Maskable = true;

        public bool maskable
        {
            get { return m_Maskable; }
            set { m_Maskable = value; }
        }
    }
}
