/*
 * Holds the chosen option's index in _value and shows that option's name in text_value. Assigning
 * value stores and shows it through SetValueWithoutNotify, then raises onValueChanged; Awake
 * reapplies the serialized index quietly so the label matches it at start.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.UIEngine
{
    /// <summary>
    /// Chooses one of a list of named options. Setting value shows the option and raises
    /// onValueChanged; SetValueWithoutNotify only shows it.
    /// </summary>
    public class SettingSelector : MonoBehaviour
    {
        [Serializable]
        public class Option
        {
            public string optionName;
        }

        public List<Option> options;
        public TMP_Text text_value;
        public UnityEvent<int> onValueChanged;

        [SerializeField]
        private int _value;

        public int value
        {
            get
            {
                return _value;
            }
            set
            {
                SetValueWithoutNotify(value);
                onValueChanged.Invoke(_value);
            }
        }

        private void Awake()
        {
            SetValueWithoutNotify(_value);
        }

        public void SetValueWithoutNotify(int value)
        {
            _value = value;
            // An index past the end of options is still stored, but the label is left as it was.
            if (text_value && value < options.Count)
            {
                text_value.text = options[value].optionName;
            }
        }
    }
}
