/*
 * Loads the UI fonts into static fields at Awake. It fills the interface, voice-over and subtitle
 * dropdowns with localized option keys, and keeps those dropdowns and the subtitle and dyslexic
 * toggles in step with LocalizationManager and the saved settings. CreateSettingsUI and
 * LoadSettingsFromFile override BaseSettingsChanger hooks. Each setter writes both the UI control
 * and the game state, so values loaded from file follow the same path as user input. A non-English
 * voice-over language forces subtitles off and hides the subtitle controls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;

#pragma warning disable 660,661

public class LanguageChanger : BaseSettingsChanger
{
    public Dropdown InterfaceLanguageDropdown;
    public Dropdown VoieOverLanguageDropdown;
    public Dropdown SubtitleLanguageDropdown;
    public Toggle SubtitleToggler;
    public Toggle DyslexicToggler;

    /// <summary>
    /// Shared with ChangeUIFontOnButtonFocus; these stay null until some LanguageChanger has run
    /// Awake.
    /// </summary>
    public static Font LightFont;
    public static Font BoldFont;

    public static Font LightFontDyslexic;
    public static Font BoldFontDyslexic;

    /// <summary>
    /// Resources.Load paths, relative to a Resources folder and without a file extension.
    /// </summary>
    static readonly string LightFontPath = "Fonts/acherus_militant_1_light";
    static readonly string BoldFontPath = "Fonts/acherus_militant_1_bold";

    static readonly string LightFontPathDyslexic = "Fonts/OpenDyslexic_Regular";
    static readonly string BoldFontPathDyslexic = "Fonts/OpenDyslexic_Bold";



    /// <summary>
    /// A failed load logs an error and leaves that font field null.
    /// </summary>
    void LoadFonts()
    {
        LightFont = Resources.Load<Font>(LightFontPath);
        if(LightFont == null)
        {
            CustomDebug.LogError($"ERROR - {LightFontPath} couldn't be loaded", DebugType.SettingMenus, this);
        }
        BoldFont = Resources.Load<Font>(BoldFontPath);
        if(BoldFont == null)
        {
            CustomDebug.LogError($"ERROR - {BoldFontPath} couldn't be loaded", DebugType.SettingMenus, this);
        }

        LightFontDyslexic = Resources.Load<Font>(LightFontPathDyslexic);
        if(LightFontDyslexic == null)
        {
            CustomDebug.LogError($"ERROR - {LightFontPathDyslexic} couldn't be loaded", DebugType.SettingMenus, this);
        }
        BoldFontDyslexic = Resources.Load<Font>(BoldFontPathDyslexic);
        if(BoldFontDyslexic == null)
        {
            CustomDebug.LogError($"ERROR - {BoldFontPathDyslexic} couldn't be loaded", DebugType.SettingMenus, this);
        }
    }

    private void Awake()
    {
        LoadFonts();
    }

    protected override void CreateSettingsUI()
    {
        var languageKeyRetriever = InterfaceLanguageDropdown.GetComponent<LocalizedDropdownTexts>();
        // A key's position in the list is the index that reaches LocalizationManager; e.g. index 9
        // here is Danish.
        List<string> languageReferenceKeys = new List<string>()
        {
            GameSettingsData.LANGUAGE_NAME_ENGLISH,
            GameSettingsData.LANGUAGE_NAME_FRENCH,

            GameSettingsData.LANGUAGE_NAME_ITALIAN,
            GameSettingsData.LANGUAGE_NAME_GERMAN,
            GameSettingsData.LANGUAGE_NAME_SPANISH,
            GameSettingsData.LANGUAGE_NAME_RUSSIAN,

            GameSettingsData.LANGUAGE_NAME_BRAZILIAN_PORTUGUESE,
            GameSettingsData.LANGUAGE_NAME_SIMPLIFIED_CHINESE,
            GameSettingsData.LANGUAGE_NAME_JAPANESE,
            GameSettingsData.LANGUAGE_NAME_DANISH,
        };
        languageKeyRetriever.SetOptionKeys(languageReferenceKeys);
        InterfaceLanguageDropdown.onValueChanged.AddListener(SetInterfaceLanguage);

        var voiceOverLanguageRetriever = VoieOverLanguageDropdown.GetComponent<LocalizedDropdownTexts>();
        // This list has only two entries, so Danish is index 1 here but index 9 in the other two
        // lists.
        List<string> voiceOverLanguageReferenceKeys = new List<string>()
        {
            GameSettingsData.LANGUAGE_NAME_ENGLISH,
            GameSettingsData.LANGUAGE_NAME_DANISH,
        };
        voiceOverLanguageRetriever.SetOptionKeys(voiceOverLanguageReferenceKeys);
        VoieOverLanguageDropdown.onValueChanged.AddListener(SetVoiceOverLanguage);

        var subTitleLanguageRetriever = SubtitleLanguageDropdown.GetComponent<LocalizedDropdownTexts>();
        List<string> subTitleLanguageReferenceKeys = new List<string>()
        {
            GameSettingsData.LANGUAGE_NAME_ENGLISH,
            GameSettingsData.LANGUAGE_NAME_FRENCH,

            GameSettingsData.LANGUAGE_NAME_ITALIAN,
            GameSettingsData.LANGUAGE_NAME_GERMAN,
            GameSettingsData.LANGUAGE_NAME_SPANISH,
            GameSettingsData.LANGUAGE_NAME_RUSSIAN,

            GameSettingsData.LANGUAGE_NAME_BRAZILIAN_PORTUGUESE,
            GameSettingsData.LANGUAGE_NAME_SIMPLIFIED_CHINESE,
            GameSettingsData.LANGUAGE_NAME_JAPANESE,
            GameSettingsData.LANGUAGE_NAME_DANISH,
        };
        subTitleLanguageRetriever.SetOptionKeys(subTitleLanguageReferenceKeys);
        SubtitleLanguageDropdown.onValueChanged.AddListener(SetSubtitleLanguage);

        // The toggles use the same setters as loading from file.
        SubtitleToggler.onValueChanged.AddListener(SetSubtitles);
        DyslexicToggler.onValueChanged.AddListener(SetDyslexicFont);
    }

    protected override void LoadSettingsFromFile()
    {
        // With no saved settings the controls keep whatever values they had.
        var savedSettings = Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData;
        if(savedSettings == null)
        {
            return;
        }

        SetInterfaceLanguage(savedSettings.InterfaceLanguage);
        // Runs before SetSubtitles, because a non-English voice-over writes ShowSubtitles = false
        // into this same SettingsData; e.g. with Danish (1) saved, the next line reads false.
        SetVoiceOverLanguage(savedSettings.VoiceOverLanguage);
        SetSubtitleLanguage(savedSettings.SubtitleLanguage);
        SetSubtitles(savedSettings.ShowSubtitles);
        SetDyslexicFont(savedSettings.UseDyslexicFont);
    }



    void SetInterfaceLanguage(int languageIndex)
    {
        // Unity fires onValueChanged only when the index actually changes, so this re-enters the
        // method at most once, with the same index.
        InterfaceLanguageDropdown.value = languageIndex;
        Player_Manager.Instance.Common.MenuManager.LocalizationManager.ChangeInterfaceLanguage(languageIndex);
    }

    void SetSubtitleLanguage(int languageIndex)
    {
        SubtitleLanguageDropdown.value = languageIndex;
        Player_Manager.Instance.Common.MenuManager.LocalizationManager.ChangeSubtitleLanguage(languageIndex);
    }

    void SetVoiceOverLanguage(int languageIndex)
    {
        // Index 0 is English in the voice-over list.
        var localizedEnglish = languageIndex == 0;

        VoieOverLanguageDropdown.value = languageIndex;

        Player_Manager.Instance.Common.MenuManager.LocalizationManager.ChangeVoiceOverLanguage(languageIndex);

        if(!localizedEnglish)
        {
            SetSubtitles(false); 
        }
        // The subtitle language dropdown is hidden through its parent object, together with the
        // toggle, and both are shown again when English is chosen.
        SubtitleLanguageDropdown.transform.parent.gameObject.SetActive(localizedEnglish);
        SubtitleToggler.gameObject.SetActive(localizedEnglish);
    }

    void SetSubtitles(bool enable)
    {
        SubtitleToggler.isOn = enable;
        // Stored directly on the saved settings; LocalizationManager is not called for this value.
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.ShowSubtitles = enable;
    }

    void SetDyslexicFont(bool enable)
    {
        DyslexicToggler.isOn = enable;
        Player_Manager.Instance.Common.MenuManager.LocalizationManager.SetDyslexicFont(enable);
    }
}
