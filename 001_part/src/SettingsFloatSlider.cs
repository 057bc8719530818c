/*
 * Float slider variant; its bounds come from the Range attribute, and the listener is attached
 * after the initial value is set, so setup does not write back.
 */
using UnityEngine;
using UnityEngine.UI;


public class SettingsFloatSlider : SettingsBase<float>
{
    Slider _slider;

    protected override void FirstTimeSetup(float minValue, float maxValue)
    {
        _slider = GetComponent<Slider>();
        _slider.minValue = minValue;
        _slider.maxValue = maxValue;

        _slider.value = GetCurrentValue();
        _slider.onValueChanged.AddListener(OnValueChanged);
    }
}
