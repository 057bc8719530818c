/*
 * Holds every user setting as a plain serializable field, alongside the static option names,
 * defaults, ranges and audio bus paths shared with other code. Field initializers give a new
 * instance the defaults, except ScreenResolution, which has no initializer and reads 0 until
 * RestoreGraphicsSettings sets it. Four Restore methods copy the defaults back one group at a
 * time, and RestoreAllSettings runs all four after deleting every PlayerPrefs key.
 * SetInitialLanguage overrides just the interface and subtitle indexes after a reset. Nothing here
 * saves; the save manager writes the object to a binary file.
 */
using System;
using UnityEngine;

[Serializable]
public class GameSettingsData
{
    /// <summary>
    /// Option name strings come in blocks: off and on; five quality steps plus custom; quarter,
    /// half and full; four window modes; three frame rate choices; and three audio output choices.
    /// The keyboard layout names below share the same dropdown_ prefix.
    /// </summary>
    public static readonly string DROPDOWN_NAME_OFF = "dropdown_off";
    public static readonly string DROPDOWN_NAME_ON = "dropdown_on";

    public static readonly string DROPDOWN_NAME_VERY_LOW = "dropdown_very_low";
    public static readonly string DROPDOWN_NAME_LOW = "dropdown_low";
    public static readonly string DROPDOWN_NAME_MEDIUM = "dropdown_medium";
    public static readonly string DROPDOWN_NAME_HIGH = "dropdown_high";
    public static readonly string DROPDOWN_NAME_VERY_HIGH = "dropdown_very_high";
    public static readonly string DROPDOWN_NAME_CUSTOM = "dropdown_custom";

    public static readonly string DROPDOWN_NAME_QUARTER = "dropdown_quarter";
    public static readonly string DROPDOWN_NAME_HALF = "dropdown_half";
    public static readonly string DROPDOWN_NAME_FULL = "dropdown_full";

    public static readonly string DROPDOWN_NAME_FULL_SCREEN_WINDOW = "dropdown_full_screen_window";
    public static readonly string DROPDOWN_NAME_EXCLUSIVE_FULL_SCREEN = "dropdown_exclusive_full_screen";
    public static readonly string DROPDOWN_NAME_MAXIMIZED_WINDOW = "dropdown_maximized_window";
    public static readonly string DROPDOWN_NAME_WINDOWED = "dropdown_windowed";

    public static readonly string DROPDOWN_NAME_UNLOCKED_FRAME_RATE = "dropdown_unlocked_fps";
    public static readonly string DROPDOWN_NAME_UNLOCKED_SIXTY_FPS = "dropdown_60_fps";
    public static readonly string DROPDOWN_NAME_UNLOCKED_THIRTY_FPS = "dropdown_30_fps";

    public static readonly string DROPDOWN_NAME_SPEAKERS = "dropdown_speakers";
    public static readonly string DROPDOWN_NAME_HEADPHONES = "dropdown_headphones";
    public static readonly string DROPDOWN_NAME_TV = "dropdown_tv";

    public static readonly string KEYBOARD_LAYOUT_NAME_QWERTY = "dropdown_qwerty";
    public static readonly string KEYBOARD_LAYOUT_NAME_AZERTY = "dropdown_azerty";
    public static readonly string KEYBOARD_LAYOUT_NAME_DVORAK = "dropdown_dvorak";

    /// <summary>
    /// There are ten language names, listed in the same order as the ten files in
    /// SUBTITLE_LANGUAGE_VALUES, so one index refers to the same language in both lists.
    /// </summary>
    public static readonly string LANGUAGE_NAME_ENGLISH = "dropdown_english";
    public static readonly string LANGUAGE_NAME_FRENCH = "dropdown_french";
    public static readonly string LANGUAGE_NAME_ITALIAN = "dropdown_italian";
    public static readonly string LANGUAGE_NAME_GERMAN = "dropdown_german";
    public static readonly string LANGUAGE_NAME_SPANISH = "dropdown_spanish";
    public static readonly string LANGUAGE_NAME_RUSSIAN = "dropdown_russian";
    public static readonly string LANGUAGE_NAME_BRAZILIAN_PORTUGUESE = "dropdown_brazilian_portuguese";
    public static readonly string LANGUAGE_NAME_SIMPLIFIED_CHINESE = "dropdown_simplified_chinese";
    public static readonly string LANGUAGE_NAME_JAPANESE = "dropdown_japanese";
    public static readonly string LANGUAGE_NAME_DANISH = "dropdown_danish";

    // DEFAULTS
    public static readonly int OVERALL_QUALITY_DEFAULT = 2;
    /// <summary>
    /// Graphics defaults are plain integers copied into the matching fields. Most quality steps
    /// start at 2, bloom and anti-aliasing at 1, and window mode, frame rate and vsync at 0. The
    /// float triples give a default and its limits: gamma starts at 0 within 0 to 0.5, and field of
    /// view starts at 70 within 60 to 110.
    /// </summary>
    public static readonly int SHADOW_MAP_RESOLUTION_DEFAULT = 2;
    public static readonly int SSR_DEFAULT = 2;
    public static readonly int VOLUMETRIC_LIGHT_RESOLUTION_DEFAULT = 2;
    public static readonly int BLOOM_DEFAULT = 1;
    public static readonly int ANTI_ALIASING_RESOLUTION_DEFAULT = 1;
    public static readonly int EDGE_DETECTION_DEFAULT = 2;
    public static readonly int FULLSCREEN_MODE_DEFAULT = 0;
    public static readonly int FRAME_RATE_DEFAULT = 0;
    public static readonly int VSYNC_DEFAULT = 0;
    public static readonly float GAMMA_DEFAULT = 0f;
    public static readonly float GAMMA_MIN = 0f;
    public static readonly float GAMMA_MAX = 0.5f;
    public static readonly float FOV_DEFAULT = 70;
    public static readonly float FOV_MIN = 60;
    public static readonly float FOV_MAX = 110;

    /// <summary>
    /// Every volume starts at full, 1, which is the top of its 0 to 1 range.
    /// </summary>
    public static readonly float AUDIO_VOLUME_DEFAULT = 1f;
    public static readonly float VOLUME_MIN = 0f;
    public static readonly float VOLUME_MAX = 1f;
    /// <summary>
    /// The bus paths form a tree under the master bus. Music, effects, character, ambient and voice
    /// sit under the in-game branch, and each reverb send is a child of the bus it belongs to. The
    /// commentary bus hangs directly off the master bus, outside the in-game branch, so a volume
    /// set on a parent bus also reaches its children.
    /// </summary>
    public static readonly string MASTER_BUS = "bus:/GlobalBus";
    public static readonly string MUSIC_BUS = "bus:/GlobalBus/Ingame/Music";
    public static readonly string INDIRECT_REVERB_EFFECT_BUS = "bus:/GlobalBus/Ingame/EFX/IndirectReverbSendEFX";
    public static readonly string EFFECTS_BUS = "bus:/GlobalBus/Ingame/EFX";
    public static readonly string INDIRECT_REVERB_CHARACTER_BUS = "bus:/GlobalBus/Ingame/Character/IndirectReverbSendChar";
    public static readonly string CHARACTER_BUS = "bus:/GlobalBus/Ingame/Character";
    public static readonly string INDIRECT_REVERB_AMBIENT_BUS = "bus:/GlobalBus/Ingame/AmbientSoundScape/IndirectReverbSendAmbient";
    public static readonly string AMBIENT_BUS = "bus:/GlobalBus/Ingame/AmbientSoundScape";
    public static readonly string VOICE_BUS = "bus:/GlobalBus/Ingame/Voiceover";
    public static readonly string VOICE_BUS_REVERB = "bus:/GlobalBus/Ingame/Voiceover/Reverb";
    public static readonly string DEVELOPER_COMMENTARY_BUS = "bus:/GlobalBus/SendByPass";

    public static readonly int AUDIO_MIX_DEFAULT = 0;

    /// <summary>
    /// Mouse and controller sensitivities use different scales. Mouse X and Y default to 0.2 within
    /// 0.1 to 1, while controller X and Y default to 5.5 and 2.5 within 0.1 to 10.
    /// </summary>
    public static readonly float LOOK_SENSITIVITY_DEFAULT_MOUSE_X = 0.20f;
    public static readonly float LOOK_SENSITIVITY_DEFAULT_MOUSE_Y = 0.2f;

    public static readonly float LOOK_SENSITIVITY_DEFAULT_CONTROLLER_X = 5.5f;
    public static readonly float LOOK_SENSITIVITY_DEFAULT_CONTROLLER_Y = 2.5f;

    /// <summary>
    /// The deadzone starts at 0 and may rise to 0.9, and vibration strength starts at 1 within 0 to
    /// 5.
    /// </summary>
    public static readonly float CONTROLLER_DEADZONE_DEFAULT = 0f;
    public static readonly float MIN_MOUSE_SENSITIVITY = 0.1f;
    public static readonly float MAX_MOUSE_SENSITIVITY = 1f;
    public static readonly float MIN_CONTROLLER_SENSITIVITY = 0.1f;
    public static readonly float MAX_CONTROLLER_SENSITIVITY = 10;
    public static readonly float MIN_CONTROLLER_DEADZONE = 0f;
    public static readonly float MAX_CONTROLLER_DEADZONE = 0.9f;

    public static readonly bool INVERT_DEFAULT = false;

    public static readonly float VIBRATION_STRENGTH_DEFAULT = 1f;
    public static readonly float MIN_VIBRATION_STRENGTH = 0f;
    public static readonly float MAX_VIBRATION_STRENGTH = 5f;

    public static readonly bool RESETKEY_DEFAULT = false;

    public static readonly int KEYBOARD_LAYOUT_DEFAULT = 0;

    public static readonly int INTERFACE_LANGUAGE_DEFAULT = 0;//Keeping track of both languages so we don't reload all the fonts when just changing the subtitles
    public static readonly int VOICE_OVER_LANGUAGE_DEFAULT = 0;
    public static readonly int SUBTITLE_LANGUAGE_DEFAULT = 0;
    /// <summary>
    /// There are two voice-over event folders, so valid indexes here are 0 and 1, unlike the ten
    /// subtitle files below.
    /// </summary>
    public static readonly string[] VOICE_OVER_LANGUAGE_VALUES =
    {
        "event:/VoiceOver/English/NarratorOne/",
        "event:/VoiceOver/Danish/NarratorTwo/",
    };
    /// <summary>
    /// These are root prefixes, and each entry of VOICE_OVER_LANGUAGE_VALUES begins with
    /// VOICE_OVER_PATH_GENERIC.
    /// </summary>
    public static readonly string VOICE_OVER_PATH_GENERIC = "event:/VoiceOver/";
    public static readonly string MUSIC_PATH_GENERIC = "event:/Music_NoReverb/MusicTracks/";
    /// <summary>
    /// These are ten subtitle file names. Index 0 is English, matching SUBTITLE_LANGUAGE_DEFAULT,
    /// so valid SubtitleLanguage values run from 0 to 9.
    /// </summary>
    public static readonly string[] SUBTITLE_LANGUAGE_VALUES =
    {
        "Subtitles_English.xml",
        "Subtitles_French.xml",
        "Subtitles_Italian.xml",
        "Subtitles_German.xml",
        "Subtitles_Spanish.xml",
        "Subtitles_Russian.xml",
        "Subtitles_BrazilianPortuguese.xml",
        "Subtitles_SimplifiedChinese.xml",
        "Subtitles_Japanese.xml",
        "Subtitles_Danish.xml"
    };

    public static readonly bool SHOW_SUBTITLES_DEFAULT = true;

    public static readonly bool USE_DYSLEXIC_FONT_DEFAULT = false;

    #region GraphicsAndDisplay

    public int OverallQuality = OVERALL_QUALITY_DEFAULT;
    public int ShadowMapResolution = SHADOW_MAP_RESOLUTION_DEFAULT;
    public int ShadowReflections = SSR_DEFAULT;
    public int VolumetricLight = VOLUMETRIC_LIGHT_RESOLUTION_DEFAULT;
    public int Bloom = BLOOM_DEFAULT;
    public int AntiAliasing = ANTI_ALIASING_RESOLUTION_DEFAULT;
    public int EdgeDetection = EDGE_DETECTION_DEFAULT;
    public int ScreenResolution;
    public int FullScreenMode = FULLSCREEN_MODE_DEFAULT;
    public int FrameRate = FRAME_RATE_DEFAULT;
    public int VSync = VSYNC_DEFAULT;
    public float GammaBrightness = GAMMA_DEFAULT;
    public float FieldOfView = FOV_DEFAULT;
    #endregion

    #region AudioAndSound
    public int AudioMix = AUDIO_MIX_DEFAULT;
    public float MasterVolume = AUDIO_VOLUME_DEFAULT;
    public float EffectsVolume = AUDIO_VOLUME_DEFAULT;
    public float MusicVolume = AUDIO_VOLUME_DEFAULT;
    public float VoiceVolume = AUDIO_VOLUME_DEFAULT;
    public float DeveloperCommentaryVolume = AUDIO_VOLUME_DEFAULT;
    #endregion

    #region ControlsAndInput
    /// <summary>
    /// Mouse and controller each keep a separate X and Y pair, and inversion has its own flag per
    /// axis, so every axis can be tuned on its own.
    /// </summary>
    public float LookSensitivity_Mouse_X = LOOK_SENSITIVITY_DEFAULT_MOUSE_X;
    public float LookSensitivity_Mouse_Y = LOOK_SENSITIVITY_DEFAULT_MOUSE_Y;
    public float LookSensitivity_Controller_X = LOOK_SENSITIVITY_DEFAULT_CONTROLLER_X;
    public float LookSensitivity_Controller_Y = LOOK_SENSITIVITY_DEFAULT_CONTROLLER_Y;
    public float ControllerDeadzone = CONTROLLER_DEADZONE_DEFAULT;
    public bool InvertX = INVERT_DEFAULT;
    public bool InvertY = INVERT_DEFAULT;
    public float VibrationStrength = VIBRATION_STRENGTH_DEFAULT;
    public bool ResetKeyEnabled = RESETKEY_DEFAULT;
    public int KeyboardLayout = KEYBOARD_LAYOUT_DEFAULT;




    #endregion

    #region LanguageAndText
    public int InterfaceLanguage = INTERFACE_LANGUAGE_DEFAULT;
    public int VoiceOverLanguage = VOICE_OVER_LANGUAGE_DEFAULT;
    public int SubtitleLanguage = SUBTITLE_LANGUAGE_DEFAULT;
    public bool ShowSubtitles = SHOW_SUBTITLES_DEFAULT;
    public bool UseDyslexicFont = USE_DYSLEXIC_FONT_DEFAULT;
    #endregion

    /// <summary>
    /// Deletes every PlayerPrefs key for the app, not only the ones tied to this class, before
    /// restoring all four groups. It does not save anything itself.
    /// </summary>
    public void RestoreAllSettings()
    {
        CustomDebug.Log("Clearing PlayerPrefs", DebugType.GameSaving);
        PlayerPrefs.DeleteAll();

        RestoreGraphicsSettings();
        RestoreAudioSettings();
        RestoreControlsSettings();
        RestoreLanguageSettings();
    }

    /// <summary>
    /// Sets only the interface and subtitle languages, and VoiceOverLanguage keeps its value. The
    /// save manager passes the same Steam index for both.
    /// </summary>
    public void SetInitialLanguage(int interfaceLanguage, int subtitleLanguage)
    {
        InterfaceLanguage = interfaceLanguage;
        SubtitleLanguage = subtitleLanguage;
    }

    public void RestoreGraphicsSettings()
    {
        OverallQuality = OVERALL_QUALITY_DEFAULT;
        ShadowMapResolution = SHADOW_MAP_RESOLUTION_DEFAULT;
        ShadowReflections = SSR_DEFAULT;
        VolumetricLight = VOLUMETRIC_LIGHT_RESOLUTION_DEFAULT;
        Bloom = BLOOM_DEFAULT;
        AntiAliasing = ANTI_ALIASING_RESOLUTION_DEFAULT;
        EdgeDetection = EDGE_DETECTION_DEFAULT;
        // With an empty resolution list, this stores -1.
        ScreenResolution = Screen.resolutions.Length - 1;//Last screen resolution in the list
        FullScreenMode = FULLSCREEN_MODE_DEFAULT;
        FrameRate = FRAME_RATE_DEFAULT;
        VSync = VSYNC_DEFAULT;
        GammaBrightness = GAMMA_DEFAULT;
        FieldOfView = FOV_DEFAULT;
    }

    public void RestoreAudioSettings()
    {
        AudioMix = AUDIO_MIX_DEFAULT;
        MasterVolume = AUDIO_VOLUME_DEFAULT;
        MusicVolume = AUDIO_VOLUME_DEFAULT;
        EffectsVolume = AUDIO_VOLUME_DEFAULT;
        VoiceVolume = AUDIO_VOLUME_DEFAULT;
        DeveloperCommentaryVolume = AUDIO_VOLUME_DEFAULT;
    }

    public void RestoreControlsSettings()
    {
        LookSensitivity_Mouse_X = LOOK_SENSITIVITY_DEFAULT_MOUSE_X;
        LookSensitivity_Mouse_Y = LOOK_SENSITIVITY_DEFAULT_MOUSE_Y;
        LookSensitivity_Controller_X = LOOK_SENSITIVITY_DEFAULT_CONTROLLER_X;
        LookSensitivity_Controller_Y = LOOK_SENSITIVITY_DEFAULT_CONTROLLER_Y;
        ControllerDeadzone = CONTROLLER_DEADZONE_DEFAULT;
        InvertX = INVERT_DEFAULT;
        InvertY = INVERT_DEFAULT;
        VibrationStrength = VIBRATION_STRENGTH_DEFAULT;
        ResetKeyEnabled = RESETKEY_DEFAULT;
        KeyboardLayout = KEYBOARD_LAYOUT_DEFAULT;
    }

    /// <summary>
    /// Unlike SetInitialLanguage, this also resets VoiceOverLanguage and the subtitle and font
    /// toggles.
    /// </summary>
    public void RestoreLanguageSettings()
    {
        InterfaceLanguage = INTERFACE_LANGUAGE_DEFAULT;
        VoiceOverLanguage = VOICE_OVER_LANGUAGE_DEFAULT;
        SubtitleLanguage = SUBTITLE_LANGUAGE_DEFAULT;
        ShowSubtitles = SHOW_SUBTITLES_DEFAULT;
        UseDyslexicFont = USE_DYSLEXIC_FONT_DEFAULT;
    }
}
