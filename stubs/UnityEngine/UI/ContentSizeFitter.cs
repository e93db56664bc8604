// Stand-in for UnityEngine.UI.ContentSizeFitter: sizes its RectTransform to the preferred size of its Text.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Sizes its RectTransform to the content's preferred size (the Text on the same object) on each axis set
    /// to fit. Headless there is no layout pass, so it resizes when SetLayoutHorizontal/Vertical are called.
    /// A new fitter fits both axes to the preferred size (the setting a fitter exists for); Unity's default
    /// of Unconstrained would make it do nothing.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour
    {
        /// <summary>How an axis is sized.</summary>
        public enum FitMode
        {
            Unconstrained = 0,
            MinSize = 1,
            PreferredSize = 2
        }

        [SerializeField] FitMode m_HorizontalFit = FitMode.PreferredSize;
        [SerializeField] FitMode m_VerticalFit = FitMode.PreferredSize;

        protected ContentSizeFitter() { }

        public FitMode horizontalFit
        {
            get { return m_HorizontalFit; }
            set { m_HorizontalFit = value; }
        }

        public FitMode verticalFit
        {
            get { return m_VerticalFit; }
            set { m_VerticalFit = value; }
        }

        /// <summary>Sets the width from the content when the horizontal axis fits.</summary>
        public virtual void SetLayoutHorizontal()
        {
            Fit(0, m_HorizontalFit);
        }

        /// <summary>Sets the height from the content when the vertical axis fits.</summary>
        public virtual void SetLayoutVertical()
        {
            Fit(1, m_VerticalFit);
        }

        void Fit(int axis, FitMode mode)
        {
            RectTransform rt = transform as RectTransform;
            if (mode == FitMode.Unconstrained || rt == null) return;
            Text text = ComponentLookup.Existing<Text>(gameObject);
            float size = 0f;
            if (mode == FitMode.PreferredSize && text != null)
                size = axis == 0 ? text.preferredWidth : text.preferredHeight;
            Vector2 sd = rt.sizeDelta;
            if (axis == 0) sd.x = size;
            else sd.y = size;
            rt.sizeDelta = sd;
        }
    }
}
