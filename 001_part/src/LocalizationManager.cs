/*
 * Loads interface strings from a JSON TextAsset into a case-insensitive dictionary, using the
 * language stored in the save settings, and hands them out by key. The language and font setters
 * write the chosen value to the settings first and then fire a static delegate, so subscribed text
 * components can refresh. Only the interface language change rebuilds the dictionary before
 * notifying.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Localization_CONSTANTS;

public class LocalizationManager : MonoBehaviour
{
    /// <summary>
    /// Returned for unknown keys; callers compare against it to keep their current text.
    /// </summary>
    public static readonly string EMPTY_VALUE = "";

    /* Language changing */
    public delegate void LanguageChange();

    /// <summary>
    /// Static, so subscribers on any object receive these; each is null-checked before invoking
    /// because a delegate with no subscribers is null.
    /// </summary>
    public static LanguageChange OnInterfaceLanguageChange;
    public static LanguageChange OnVoiceOverLanguageChange;
    public static LanguageChange OnSubtitleLanguageChange;
    public static LanguageChange OnFontChanged;

    private Dictionary<string, string> _localizedInterfaceText;

    /* Inspector */
    public TextAsset InterfaceLanguageTextFile;

    /* Data grabbing */
    private string _dataAsJson;

    #region Start

    public void LoadLocalizedInterfaceData()
    {
        Language languageToUse = (Language)Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.InterfaceLanguage;

        /* Dictionary created */
        _localizedInterfaceText = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

        if (InterfaceLanguageTextFile != null)
        {
            /* Add all menu items to a dictionary for language accesibility */
            _dataAsJson = InterfaceLanguageTextFile.text;
            LocalizationMenuData loadedData = JsonUtility.FromJson<LocalizationMenuData>(_dataAsJson);

            /* Add to Dictionary */
            for (int i = 0; i < loadedData.Items.Length; i++)
            {
                // Add throws ArgumentException if two items share an ID, ignoring case.
                _localizedInterfaceText.Add(loadedData.Items[i].ID, loadedData.Items[i].GetValue(languageToUse));
            }
        }
        else
        {
            CustomDebug.LogError($"Cannot find language file {InterfaceLanguageTextFile}", DebugType.SettingMenus, null);
        }
    }
    #endregion

    #region Functionality

    /* Grab dictionary value */
    public string GetLocalizedInterfaceItemValue(string key)
    {
        // Precondition: LoadLocalizedInterfaceData must have run, otherwise the dictionary is null
        // and this throws.
        if (_localizedInterfaceText.ContainsKey(key))
            return _localizedInterfaceText[key];
        else
            return EMPTY_VALUE;
    }

    #endregion

    #region Language Setting

    public void ChangeInterfaceLanguage(int languageIndex)
    {
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.InterfaceLanguage = languageIndex;
        // The reload happens before the event so listeners read strings in the new language.
        LoadLocalizedInterfaceData();

        if (OnInterfaceLanguageChange != null)
            OnInterfaceLanguageChange();
    }

    public void ChangeSubtitleLanguage(int languageIndex)
    {
        // Only stored and announced; no strings are reloaded here.
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.SubtitleLanguage = languageIndex;

        if (OnSubtitleLanguageChange != null)
            OnSubtitleLanguageChange();
    }

    public void ChangeVoiceOverLanguage(int languageIndex)
    {
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.VoiceOverLanguage = languageIndex;

        if (OnVoiceOverLanguageChange != null)
            OnVoiceOverLanguageChange();
    }
    #endregion

    #region Font

    public void SetDyslexicFont(bool useDyslexic)
    {
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.UseDyslexicFont = useDyslexic;

        if (OnFontChanged != null)
            OnFontChanged();
    }

    #endregion
}
