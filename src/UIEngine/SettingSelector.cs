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
                var old = _value;
                SetValueWithoutNotify(value);
                // 与Slider一致：值未变化时不触发
                if (old != _value)
                {
                    onValueChanged?.Invoke(_value);
                }
            }
        }

        private void Awake()
        {
            SetValueWithoutNotify(_value);
        }

        /// <summary>
        /// An index past either end wraps round the options.
        /// </summary>
        public void SetValueWithoutNotify(int value)
        {
            if (options != null && options.Count > 0)
            {
                value = options.GetCiycleIndex(value);
            }
            _value = value;

            if (text_value && options != null && value >= 0 && value < options.Count)
            {
                text_value.text = options[value].optionName;
            }
        }
    }
}
