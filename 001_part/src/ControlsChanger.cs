/*
 * Connects look sensitivity, deadzone, vibration, axis inversion and keyboard layout controls to
 * the player's live look settings, the saved settings data and the input maps. CreateSettingsUI
 * sets each slider's range, fills the layout dropdown with localization keys and attaches
 * listeners. LoadSettingsFromFile then replays the stored values through those same setters. Each
 * setter updates its widget, applies the value to a live target where there is one, and stores it.
 * The slider setters also rewrite the slider's child Text label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ControlsChanger : BaseSettingsChanger
{
    public Slider LookSensitivity_Mouse_XSlider;
    public Slider LookSensitivity_Mouse_YSlider;
    public Slider LookSensitivity_Controller_XSlider;
    public Slider LookSensitivity_Controller_YSlider;
    public Slider ControllerDeadzoneSlider;
    public Slider VibrationStrengthSlider;
    public Toggle InvertXToggle;
    public Toggle InvertYToggle;
    public Dropdown KeyboardLayout;

    private bool PlayerSettingsReady
    {
        get
        {
            return Player_Manager.Instance != null && Player_Manager.Instance.Common.PlayerLookSettings != null;
        }
    }

    protected override void CreateSettingsUI()
    {
        LookSensitivity_Mouse_XSlider.minValue = GameSettingsData.MIN_MOUSE_SENSITIVITY;
        LookSensitivity_Mouse_XSlider.maxValue = GameSettingsData.MAX_MOUSE_SENSITIVITY;

        LookSensitivity_Mouse_YSlider.minValue = GameSettingsData.MIN_MOUSE_SENSITIVITY;
        LookSensitivity_Mouse_YSlider.maxValue = GameSettingsData.MAX_MOUSE_SENSITIVITY;

        LookSensitivity_Controller_XSlider.minValue = GameSettingsData.MIN_CONTROLLER_SENSITIVITY;
        LookSensitivity_Controller_XSlider.maxValue = GameSettingsData.MAX_CONTROLLER_SENSITIVITY;

        LookSensitivity_Controller_YSlider.minValue = GameSettingsData.MIN_CONTROLLER_SENSITIVITY;
        LookSensitivity_Controller_YSlider.maxValue = GameSettingsData.MAX_CONTROLLER_SENSITIVITY;

        ControllerDeadzoneSlider.minValue = GameSettingsData.MIN_CONTROLLER_DEADZONE;
        ControllerDeadzoneSlider.maxValue = GameSettingsData.MAX_CONTROLLER_DEADZONE;

        VibrationStrengthSlider.minValue = GameSettingsData.MIN_VIBRATION_STRENGTH;
        VibrationStrengthSlider.maxValue = GameSettingsData.MAX_VIBRATION_STRENGTH;
        

        // The option order sets the integer stored as KeyboardLayout and passed to
        // EnableKeyboardMap: 0 is QWERTY, 1 AZERTY and 2 DVORAK. Reordering these lines would
        // change what every saved layout index means.
        LocalizedDropdownTexts localizedKeyboardLayoutDropdown = KeyboardLayout.GetComponent<LocalizedDropdownTexts>();
        List<string> options = new List<string>();
        options.Add(GameSettingsData.KEYBOARD_LAYOUT_NAME_QWERTY);
        options.Add(GameSettingsData.KEYBOARD_LAYOUT_NAME_AZERTY);
        options.Add(GameSettingsData.KEYBOARD_LAYOUT_NAME_DVORAK);
        localizedKeyboardLayoutDropdown.SetOptionKeys(options);

        // Listeners are attached only after the ranges and dropdown options exist; each one is the
        // setter that LoadSettingsFromFile also calls.
        LookSensitivity_Mouse_XSlider.onValueChanged.AddListener(SetLookSensitivity_X_Mouse);
        LookSensitivity_Mouse_YSlider.onValueChanged.AddListener(SetLookSensitivity_Y_Mouse);
        LookSensitivity_Controller_XSlider.onValueChanged.AddListener(SetLookSensitivity_X_Controller);
        LookSensitivity_Controller_YSlider.onValueChanged.AddListener(SetLookSensitivity_Y_Controller);
        ControllerDeadzoneSlider.onValueChanged.AddListener(SetControllerDeadzone);
        InvertXToggle.onValueChanged.AddListener(SetInvertX);
        InvertYToggle.onValueChanged.AddListener(SetInvertY);
        VibrationStrengthSlider.onValueChanged.AddListener(SetVibrationStrength);
        KeyboardLayout.onValueChanged.AddListener(SetKeyboardLayout);
    }

    protected override void LoadSettingsFromFile()
    {
        // Returning on null leaves every widget and the live look settings at their current
        // values.
        GameSettingsData gameSettingsData = Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData;

        if (gameSettingsData == null)
        {
            return;
        }

        // Assigning a slider, toggle or dropdown value raises its change event when the value
        // differs, so each setter here re-enters itself once through its listener with the same
        // value.
        SetLookSensitivity_X_Mouse(gameSettingsData.LookSensitivity_Mouse_X);
        SetLookSensitivity_Y_Mouse(gameSettingsData.LookSensitivity_Mouse_Y);
        SetLookSensitivity_X_Controller(gameSettingsData.LookSensitivity_Controller_X);
        SetLookSensitivity_Y_Controller(gameSettingsData.LookSensitivity_Controller_Y);
        SetControllerDeadzone(gameSettingsData.ControllerDeadzone);
        SetInvertX(gameSettingsData.InvertX);
        SetInvertY(gameSettingsData.InvertY);
        SetVibrationStrength(gameSettingsData.VibrationStrength);
        SetKeyboardLayout(gameSettingsData.KeyboardLayout);
    }

    private void SetVibrationStrength(float value)
    {
        VibrationStrengthSlider.value = value;
        // Vibration is only stored and labelled here; no live target is updated by this setter.
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.VibrationStrength = value;
        // The label shows the value as a fraction of the maximum with two decimals; with a maximum
        // of 2 and a value of 1.5 it reads 0.75. GetComponentInChildren takes the first Text found
        // on the slider or its children, so the label must be that first Text.
        VibrationStrengthSlider.GetComponentInChildren<Text>().text = (value / GameSettingsData.MAX_VIBRATION_STRENGTH).ToString("0.00");
    }

    private void SetLookSensitivity_X_Mouse(float value)
    {
        LookSensitivity_Mouse_XSlider.value = value;
        // Mouse X sensitivity goes to the live look settings first, so the change takes effect at
        // once, and is then saved.
        Player_Manager.Instance.Common.PlayerLookSettings.MouseXSensitivity = value;
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.LookSensitivity_Mouse_X = value;
        // As with vibration, the label is the fraction of MAX_MOUSE_SENSITIVITY, not the raw
        // value.
        LookSensitivity_Mouse_XSlider.GetComponentInChildren<Text>().text = (value / GameSettingsData.MAX_MOUSE_SENSITIVITY).ToString("0.00");        
    }

    private void SetLookSensitivity_Y_Mouse(float value)
    {
        LookSensitivity_Mouse_YSlider.value = value;
        Player_Manager.Instance.Common.PlayerLookSettings.MouseYSensitivity = value;
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.LookSensitivity_Mouse_Y = value;
        LookSensitivity_Mouse_YSlider.GetComponentInChildren<Text>().text = (value / GameSettingsData.MAX_MOUSE_SENSITIVITY).ToString("0.00");
    }

    private void SetLookSensitivity_X_Controller(float value)
    {
        LookSensitivity_Controller_XSlider.value = value;
        // Controller sensitivities use the controller range and maximum, which are kept separate
        // from the mouse ones.
        Player_Manager.Instance.Common.PlayerLookSettings.ControllerXSensitivity = value;
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.LookSensitivity_Controller_X = value;
        LookSensitivity_Controller_XSlider.GetComponentInChildren<Text>().text = (value / GameSettingsData.MAX_CONTROLLER_SENSITIVITY).ToString("0.00");
    }

    private void SetLookSensitivity_Y_Controller(float value)
    {
        LookSensitivity_Controller_YSlider.value = value;
        Player_Manager.Instance.Common.PlayerLookSettings.ControllerYSensitivity = value;
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.LookSensitivity_Controller_Y = value;
        LookSensitivity_Controller_YSlider.GetComponentInChildren<Text>().text = (value / GameSettingsData.MAX_CONTROLLER_SENSITIVITY).ToString("0.00");
    }

    private void SetControllerDeadzone(float value)
    {
        ControllerDeadzoneSlider.value = value;
        Player_Manager.Instance.Common.PlayerLookSettings.ControllerDeadzone = value;
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.ControllerDeadzone = value;
        // The deadzone label shows the raw value rather than a fraction of the maximum, so 0.15
        // reads 0.15.
        ControllerDeadzoneSlider.GetComponentInChildren<Text>().text = value.ToString("0.00");
    }

    private void SetInvertX(bool value)
    {
        // Inversion is applied live and saved; toggles have no label to update.
        InvertXToggle.isOn = value;
        Player_Manager.Instance.Common.PlayerLookSettings.InvertX = value;
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.InvertX = value;
    }

    private void SetInvertY(bool value)
    {
        InvertYToggle.isOn = value;
        Player_Manager.Instance.Common.PlayerLookSettings.InvertY = value;
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.InvertY = value;
    }

    private void SetKeyboardLayout(int value)
    {
        // The value is the dropdown index in the option order built in CreateSettingsUI.
        KeyboardLayout.value = value;
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.KeyboardLayout = value;
        // All keyboard maps are disabled before the chosen index is enabled, so switching layouts
        // does not leave the previous map enabled alongside the new one.
        Player_Manager.Instance.Common.PlayerInput.DisableAllKeyboardMaps();
        Player_Manager.Instance.Common.PlayerInput.EnableKeyboardMap(value);
    }
}
