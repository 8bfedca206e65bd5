using UnityEngine.UI;

namespace EvlaLio.UIEngine
{
    /// <summary>
    /// A Slider whose starting value can be set without raising onValueChanged.
    /// </summary>
    public class SettingSlider : Slider
    {
        public void SetInitValue(float value)
        {
            SetValueWithoutNotify(value);
        }
    }
}
