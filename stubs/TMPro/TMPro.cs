// Stand-in for TextMeshPro: TMP_Text, TextMeshProUGUI, TMP_InputField and TMP_Dropdown, holding
// text and selection state only (nothing is drawn).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        [SerializeField] private string m_text = "";

        public virtual string text
        {
            get => m_text;
            set => m_text = value;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] private TMP_Text m_TextComponent;
        [SerializeField] private string m_Text = "";
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public TMP_Text textComponent
        {
            get => m_TextComponent;
            set => m_TextComponent = value;
        }

        public OnChangeEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public string text
        {
            get => m_Text;
            set => SetText(value, true);
        }

        public void SetTextWithoutNotify(string input) => SetText(input, false);

        private void SetText(string value, bool sendCallback)
        {
            value ??= "";
            if (m_Text == value) return;
            m_Text = value;
            if (m_TextComponent) m_TextComponent.text = value;
            if (sendCallback) m_OnValueChanged.Invoke(value);
        }
    }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData()
            {
            }

            public OptionData(string text) => m_Text = text;

            public string text
            {
                get => m_Text;
                set => m_Text = value;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private TMP_Text m_CaptionText;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public TMP_Text captionText
        {
            get => m_CaptionText;
            set
            {
                m_CaptionText = value;
                RefreshShownValue();
            }
        }

        public List<OptionData> options
        {
            get => m_Options;
            set
            {
                m_Options = value;
                RefreshShownValue();
            }
        }

        public DropdownEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public int value
        {
            get => m_Value;
            set => SetValue(value, true);
        }

        /// <summary>
        /// Always false here, because this stub never opens an option list; in TextMeshPro it is
        /// true while the list is shown.
        /// </summary>
        public bool IsExpanded => false;

        public void SetValueWithoutNotify(int input) => SetValue(input, false);

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<OptionData> options)
        {
            m_Options.AddRange(options);
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (!m_CaptionText) return;
            m_CaptionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text ?? "" : "";
        }

        /// <summary>
        /// Does nothing here; in TextMeshPro it closes the open option list.
        /// </summary>
        public void Hide()
        {
        }

        private void SetValue(int input, bool sendCallback)
        {
            if (input == m_Value || m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }
    }
}
