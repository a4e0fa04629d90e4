// Stand-in for UnityEngine.UI.InputField: text with change, submit and end-edit events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Holds the field's text, trimming it to one line and to characterLimit, and raises change,
    /// submit and end-edit events; focus simply follows selection.
    /// </summary>
    public class InputField : Selectable
    {
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        [SerializeField] private Text m_TextComponent;
        [SerializeField] private Graphic m_Placeholder;
        [SerializeField] private LineType m_LineType = LineType.SingleLine;
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public int characterLimit;

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
        public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
        public SubmitEvent onSubmit { get { return m_OnSubmit; } set { m_OnSubmit = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// <summary>True while selected, as the field takes typing when it has the focus.</summary>
        public bool isFocused { get; private set; }

        public void DeactivateInputField()
        {
            if (isFocused)
            {
                isFocused = false;
                m_OnEndEdit.Invoke(m_Text);
            }
        }

        /// <summary>The player presses Enter: a single-line or submit field ends editing and submits.</summary>
        public void Submit()
        {
            if (m_LineType == LineType.MultiLineNewline)
            {
                text += "\n";
                return;
            }
            DeactivateInputField();
            m_OnSubmit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            // Unity activates the field and gains focus on a later frame; here focus starts at
            // once on select.
            isFocused = true;
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
        }

        public void SetTextWithoutNotify(string input) => SetText(input, false);

        private void SetText(string value, bool notify)
        {
            value ??= "";
            if (m_LineType == LineType.SingleLine)
            {
                value = value.Replace("\n", "").Replace("\r", "");
            }
            if (characterLimit > 0 && value.Length > characterLimit)
            {
                value = value.Substring(0, characterLimit);
            }
            if (value == m_Text)
            {
                return;
            }
            m_Text = value;
            if (m_TextComponent != null)
            {
                m_TextComponent.text = value;
            }
            if (m_Placeholder != null)
            {
                m_Placeholder.enabled = value.Length == 0;
            }
            if (notify)
            {
                m_OnValueChanged.Invoke(value);
            }
        }
    }
}
