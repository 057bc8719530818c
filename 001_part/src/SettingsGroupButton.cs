/*
 * Shows this button's list of setting objects and hides every other group's. Each enabled instance
 * subscribes ToggleSettings to one static event. A click raises that event with false so every
 * group hides its settings, and then this one shows its own. SetButtonName must run before clicks
 * work, since it caches components and adds the listener.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingsGroupButton : MonoBehaviour
{
    private Button _button;
    private Text _text;

    public List<GameObject> _mySettings = new List<GameObject>();

    public delegate void SettingsButtonClick(bool active);

    public static event SettingsButtonClick OnSettingsButtonClicked;

    private void OnEnable()
    {
        OnSettingsButtonClicked += ToggleSettings;
    }

    public void AddSetting(GameObject setting)
    {
        _mySettings.Add(setting);
    }

    private void Start()
    {
        ToggleSettings(false);
    }

    private void Setup()
    {
        _button = GetComponent<Button>();
        _text = GetComponentInChildren<Text>();

        _button.onClick.AddListener(ButtonClick);
    }

    private void OnDisable()
    {
        OnSettingsButtonClicked -= ToggleSettings;
    }

    public void SetButtonName(string buttonName)
    {
        Setup();
        gameObject.name = buttonName;
        _text.text = buttonName;
    }

    private void ToggleSettings(bool active)
    {
        for (int i = 0; i < _mySettings.Count; i++)
        {
            _mySettings[i].SetActive(active);
        }
    }

    private void ButtonClick()
    {
        // This order matters: the broadcast also hides this group's own settings, so showing them
        // afterward leaves only this group visible.
        OnSettingsButtonClicked(false);//First toggle all off
        ToggleSettings(true);
    }
}
