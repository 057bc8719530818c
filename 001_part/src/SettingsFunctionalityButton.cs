/*
 * Labels a button with the given function's method name followed by the string it last returned.
 * AddAction must run first, since it caches the components and attaches the click listener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingsFunctionalityButton : MonoBehaviour
{
    private Button _myButton;
    private Text _text;
    private Func<string> _myMethodToCall;
    private string _methodName;
    private string _state;

    private void Setup()
    {
        _myButton = GetComponent<Button>();
        _text = GetComponentInChildren<Text>();
        _text.resizeTextForBestFit = true;

        _myButton.onClick.AddListener(CallMyMethod);
    }

    private void CallMyMethod()
    {
        // Before the first click the state is null, so the label shows only the name and a
        // trailing space.
        _state = _myMethodToCall();
        UpdateText();
    }

    private void UpdateText()
    {
        _text.text = string.Format("{0} {1}", _methodName, _state);
    }

    public void AddAction(Func<string> methodToCall)
    {
        Setup();

        _myMethodToCall = methodToCall;
        _methodName = methodToCall.Method.Name;
        UpdateText();
    }
}
