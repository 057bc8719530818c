/*
 * Bool toggle variant; the listener is attached before isOn is set.
 */
using UnityEngine;
using UnityEngine.UI;


public class SettingsBoolToggler : SettingsBase<bool>
{
    private Toggle _toggle;

    protected override void FirstTimeSetup(float minValue, float maxValue)
    {
        _toggle = GetComponent<Toggle>();
        _toggle.onValueChanged.AddListener(OnValueChanged);
        _toggle.isOn = GetCurrentValue();
    }
}
