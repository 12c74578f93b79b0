// Stand-in for TextMesh Pro: TMP_Text and TextMeshProUGUI hold their text as given (rich-text tags
// kept), TMP_InputField writes through to its text component and fires onValueChanged.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_TextInfo
    {
        public int characterCount;
    }

    public class TMP_Text : Graphic
    {
        public string m_text = string.Empty;
        public int maxVisibleCharacters = 99999;
        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();

        public virtual string text { get => m_text; set => m_text = value ?? string.Empty; }
        public void SetText(string value) => text = value;

        /// <summary>Counts the characters that would be drawn: the text without its rich-text tags.</summary>
        public void ForceMeshUpdate() => textInfo.characterCount = Regex.Replace(m_text, "<[^>]*>", string.Empty).Length;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public TMP_Text textComponent;
        public string m_Text = string.Empty;

        public string text
        {
            get => m_Text;
            set
            {
                m_Text = value ?? string.Empty;
                if (textComponent != null) textComponent.text = m_Text;
                onValueChanged.Invoke(m_Text);
            }
        }
    }
}
