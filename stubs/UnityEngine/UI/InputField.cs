// Stand-in for UnityEngine.UI.InputField: an editable text that keeps its value, limit and change events.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// A text entry field. Setting text applies the character limit, shows the text on the text component
    /// and raises onValueChanged when the value changes.
    /// </summary>
    public class InputField : Selectable
    {
        /// <summary>Event with the new text.</summary>
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        /// <summary>Event with the text when editing ends.</summary>
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = string.Empty;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] Text m_TextComponent;
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

        protected InputField() { }

        /// <summary>The text entered (never null; cut to characterLimit when that is above 0).</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? string.Empty;
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit)
                    v = v.Substring(0, m_CharacterLimit);
                if (v == m_Text) return;
                m_Text = v;
                if (m_TextComponent != null)
                    m_TextComponent.text = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        /// <summary>Most characters the field takes (0 = no limit); lowering it cuts the text.</summary>
        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit)
                    text = m_Text.Substring(0, m_CharacterLimit);
            }
        }

        /// <summary>The label that shows the text.</summary>
        public Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        /// <summary>Ends editing: raises onEndEdit with the current text.</summary>
        public void DeactivateInputField()
        {
            m_OnEndEdit.Invoke(m_Text);
        }
    }
}
