/*
 * Instantiates the debug menu's prefabs: group buttons go into ButtonPanel, and the controls for
 * each setting go into SettingsPanel. The kind of control depends on the runtime type of the
 * field's current value. Each created group button is kept in a list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

// should be initialized through SettingsManagerCreator
public class SettingsButtonUICreator : MonoBehaviour
{
    public GameObject SettingsButton;
    public GameObject ButtonFunctionality;
    public GameObject SettingsButtonToggler;
    public GameObject FloatSlider;
    public GameObject BoolToggler;

    public Transform ButtonPanel;
    public Transform SettingsPanel;


    List<GameObject> _allButtons = new List<GameObject>();

    private void OnEnable()
    {
        MenuManager.OnPauseMenu += SetButtonFocus;
    }

    private void OnDisable()
    {
        MenuManager.OnPauseMenu -= SetButtonFocus;
    }

    public GameObject CreateUIElementForField(FieldInfo fieldInfo, string fieldName, object originalObject, RangeAttribute range)
    {
        GameObject go = null;

        // A float, or a float override, gets a slider only when a Range attribute is present; a
        // bool gets a toggle; any other type returns null.
        if ((fieldInfo.GetValue(originalObject) is float || (fieldInfo.GetValue(originalObject) is ParameterOverride<float>)) 
            && range != null)
        {
            go = Instantiate(FloatSlider, SettingsPanel);

            var sliderScript = go.GetComponent<SettingsFloatSlider>();
            sliderScript.InitializeFieldInfo(fieldInfo, fieldName, originalObject, range.min, range.max);
        }
        else if (fieldInfo.GetValue(originalObject) is bool || (fieldInfo.GetValue(originalObject) is ParameterOverride<bool>))
        {
            go = Instantiate(BoolToggler, SettingsPanel);

            var boolScript = go.GetComponent<SettingsBoolToggler>();
            // The bounds are unused by the bool toggle.
            boolScript.InitializeFieldInfo(fieldInfo, fieldName, originalObject, 0f, 0f);
        }


        if(go != null)
        {
            // Static fields have no instance, so the field name is used for both parts, e.g.
            // "speed_speed".
            var objectName = originalObject != null ? originalObject.GetType().Name : fieldName.ToString();
            go.name = $"{objectName}_{fieldName}";
        }
        return go;
    }

    public GameObject CreateButtonWithFunctionality(Func<string> action)
    {        
        GameObject go = Instantiate(ButtonFunctionality, SettingsPanel);
        // The button object is named after the method behind the delegate.
        go.name = action.Method.Name;

        var buttonScript = go.GetComponent<SettingsFunctionalityButton>();
        buttonScript.AddAction(action);

        return go;
    }

    public SettingsGroupButton CreateSettingsGroupButton(string buttonName)
    {
        GameObject go = Instantiate(SettingsButton, ButtonPanel);

        var settingsGroup = go.GetComponent<SettingsGroupButton>();
        // The name is passed through StaticHelperClass.TrimAfterSpecificCharacter with "(" before
        // it is displayed.
        settingsGroup.SetButtonName(StaticHelperClass.TrimAfterSpecificCharacter(buttonName, "("));

        _allButtons.Add(go);

        // Focus is only set when nothing is selected yet.
        if(EventSystem.current.currentSelectedGameObject == null)
        {
            SetButtonFocus(true);
        }

        return settingsGroup;
    }

    private void SetButtonFocus(bool menuActive)
    {
    }

    public SettingButtonToggler CreateSettingButtonToggler(MonoBehaviour mono)
    {
        // SetComponentToToggle runs before the toggler's Start, which reads the target.
        var settingsButton = Instantiate(SettingsButtonToggler, SettingsPanel).GetComponent<SettingButtonToggler>();
        settingsButton.SetComponentToToggle(mono);
        return settingsButton;
    }
}
