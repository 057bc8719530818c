/*
 * Binds a UI control to one reflected field of type T. It reads either the plain field or a
 * post-processing ParameterOverride<T> stored in it. InitializeFieldInfo must be called first; it
 * stores the target and calls the subclass's FirstTimeSetup, which attaches the control and sends
 * changes to OnValueChanged. Every change refreshes the label.
 */
using UnityEngine;
using System.Reflection;
using UnityEngine.UI;

public abstract class SettingsBase<T> : MonoBehaviour
{
    protected Text _text;
    protected string _fieldName;
    protected string _customName;
    protected FieldInfo _myFieldInfo;
    protected UnityEngine.Rendering.PostProcessing.ParameterOverride<T> _parameterOverride;
    object _myObject;

    public void InitializeFieldInfo(FieldInfo fieldInfo, string settingsName, object originalObject, float minValue = 0f, float maxValue = 1f)
    {
        _myFieldInfo = fieldInfo;
        _fieldName = settingsName;
        _myObject = originalObject;

        _text = GetComponentInChildren<Text>();

        // When the field holds a ParameterOverride<T>, reads and writes go to the override instead
        // of the field itself.
        if (_myFieldInfo.GetValue(_myObject) is UnityEngine.Rendering.PostProcessing.ParameterOverride<T>)
        {
            _parameterOverride = (UnityEngine.Rendering.PostProcessing.ParameterOverride<T>)_myFieldInfo.GetValue(_myObject);
        }

        FirstTimeSetup(minValue, maxValue);
        UpdateText();
    }

    protected abstract void FirstTimeSetup(float minValue, float maxValue);

    public void UpdateText()
    {
        _text.text = GetLabelText() + " " + GetCurrentValue();
    }

    protected T GetCurrentValue()
    {
        if(_parameterOverride != null)
        {
            return _parameterOverride.value;
        }

        // The cast requires the field's value to actually be a T.
        return (T)_myFieldInfo.GetValue(_myObject);
    }

    protected void OnValueChanged(T value)
    {
        if (_parameterOverride == null && _myFieldInfo == null)
        {
            return;
        }

        if(_parameterOverride != null)
        {
            // Override sets the parameter's value and also marks it as overridden.
            _parameterOverride.Override(value);
        }
        else
        {
            _myFieldInfo?.SetValue(_myObject, value);
        }

        UpdateText();
    }

    /// <summary>
    /// Static fields, which have no instance, show only the field name; instance fields show
    /// "TypeName fieldName".
    /// </summary>
    string GetLabelText()
    {
        if(_myObject == null)
        {
            return _myFieldInfo.Name;
        }
        return $"{_myObject.GetType().Name} {_fieldName}";
    }
}
