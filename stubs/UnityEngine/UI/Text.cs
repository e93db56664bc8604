// Stand-in for UnityEngine.UI.Text: a label keeping its string, size, style and alignment, with a measured preferred size.
using System.Text;

namespace UnityEngine.UI
{
    /// <summary>
    /// A text label. The string and the font settings are kept; the preferred size is estimated from the
    /// characters (half the font size for narrow ones, the full size for wide ones such as Hangul and CJK),
    /// with rich-text tags left out.
    /// </summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = string.Empty;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] float m_LineSpacing = 1f;
        [SerializeField] bool m_RichText = true;

        protected Text() { }

        /// <summary>The string shown (never null: null is stored as empty).</summary>
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set { m_FontStyle = value; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set { m_LineSpacing = value; }
        }

        public bool supportRichText
        {
            get { return m_RichText; }
            set { m_RichText = value; }
        }

        /// <summary>Width of the widest line of the text at the current font size.</summary>
        public virtual float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (string line in Plain().Split('\n'))
                {
                    float w = 0f;
                    foreach (char ch in line)
                        w += Advance(ch);
                    if (w > widest) widest = w;
                }
                return widest;
            }
        }

        /// <summary>Height of all lines at the current font size and line spacing.</summary>
        public virtual float preferredHeight
        {
            get
            {
                int lines = Plain().Split('\n').Length;
                return lines * m_FontSize * 1.15f * m_LineSpacing;
            }
        }

        float Advance(char ch)
        {
            if (ch == '\r') return 0f;
            bool wide = ch >= 0x1100 && (ch <= 0x115F || (ch >= 0x2E80 && ch <= 0xA4CF) || (ch >= 0xAC00 && ch <= 0xD7A3) || (ch >= 0xF900 && ch <= 0xFAFF) || (ch >= 0xFF00 && ch <= 0xFF60) || (ch >= 0xFFE0 && ch <= 0xFFE6));
            float size = m_FontSize;
            return wide ? size : size * ((m_FontStyle & FontStyle.Bold) != 0 ? 0.55f : 0.5f);
        }

        /// <summary>The text without rich-text tags (when rich text is on).</summary>
        string Plain()
        {
            if (!m_RichText || m_Text.IndexOf('<') < 0) return m_Text;
            StringBuilder sb = new StringBuilder(m_Text.Length);
            int i = 0;
            while (i < m_Text.Length)
            {
                if (m_Text[i] == '<')
                {
                    int close = m_Text.IndexOf('>', i);
                    if (close > i && IsTag(m_Text.Substring(i + 1, close - i - 1)))
                    {
                        i = close + 1;
                        continue;
                    }
                }
                sb.Append(m_Text[i]);
                i++;
            }
            return sb.ToString();
        }

        static bool IsTag(string inner)
        {
            string t = inner.TrimStart('/');
            int eq = t.IndexOf('=');
            string name = (eq >= 0 ? t.Substring(0, eq) : t).Trim().ToLowerInvariant();
            return name == "b" || name == "i" || name == "color" || name == "size" || name == "material" || name == "quad";
        }
    }
}
