/*
 * Connects the graphics settings menu to the renderer, the camera effects and the saved settings
 * data. CreateSettingsUI fills each dropdown and slider and registers one setter per control.
 * LoadSettingsFromFile replays the stored values through those same setters. Each setter moves its
 * control, writes its field in GameSaveManager.SettingsData and applies the engine or effect
 * change, so a user change and a load take the same path. The overall-quality setter runs the
 * per-feature setters as a preset, and a shared flag stops those setters from switching the
 * overall dropdown back to Custom. The static methods in the performance region each advance one
 * engine option by a single step and return its new state as text.
 */
using CachedShadowMap.Runtime;
using CachedShadowMap.Runtime.MonoBehaviours;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public class GraphicsChanger : BaseSettingsChanger
{
    [Header("Settings")]

    public Dropdown OverallQualityDropdown;
    public Dropdown ShadowQualityDropdown;
    public Dropdown ShadowReflectionsDropdown;
    public Dropdown VolumetricLightingDropdown;
    public Dropdown BloomDropdown;
    public Dropdown AntiAliasingDropdown;
    public Dropdown EdgeDetectionDropdown;
    public Dropdown ScreenResolutionDropdown;
    public Dropdown FullScreenModeDropdown;
    public Dropdown FrameRateDropdown;
    public Dropdown VSyncDropdown;
    public Slider BrightnessSlider;
    public Slider FieldOfViewSlider;

    /// <summary>
    /// True while several per-feature setters run as one batch, from a preset or a load. While it
    /// is set, those setters skip their final SetOverallQuality(4), which would mark the overall
    /// preset as Custom.
    /// </summary>
    private bool _isCurrentlySettingQualityPreset;

    /// <summary>
    /// Option order matters. Every setter receives the dropdown index and treats it as its quality
    /// level, so the lists here must stay in the same order as the branches in the setters. For
    /// example, index 4 of the overall list is Custom, and index 0 of the volumetric list is Off.
    /// </summary>
    protected override void CreateSettingsUI()
    {
        OverallQualityDropdown.GetComponent<LocalizedDropdownTexts>().SetOptionKeys(new List<string>() { GameSettingsData.DROPDOWN_NAME_LOW, GameSettingsData.DROPDOWN_NAME_MEDIUM, GameSettingsData.DROPDOWN_NAME_HIGH, GameSettingsData.DROPDOWN_NAME_VERY_HIGH, GameSettingsData.DROPDOWN_NAME_CUSTOM });
        ShadowQualityDropdown.GetComponent<LocalizedDropdownTexts>().SetOptionKeys(new List<string>() { GameSettingsData.DROPDOWN_NAME_LOW, GameSettingsData.DROPDOWN_NAME_MEDIUM, GameSettingsData.DROPDOWN_NAME_HIGH });
        ShadowReflectionsDropdown.GetComponent<LocalizedDropdownTexts>().SetOptionKeys(new List<string>() { GameSettingsData.DROPDOWN_NAME_LOW, GameSettingsData.DROPDOWN_NAME_MEDIUM, GameSettingsData.DROPDOWN_NAME_HIGH });
        VolumetricLightingDropdown.GetComponent<LocalizedDropdownTexts>().SetOptionKeys(new List<string>() { GameSettingsData.DROPDOWN_NAME_OFF, GameSettingsData.DROPDOWN_NAME_QUARTER, GameSettingsData.DROPDOWN_NAME_HALF, GameSettingsData.DROPDOWN_NAME_FULL });
        BloomDropdown.GetComponent<LocalizedDropdownTexts>().SetOptionKeys(new List<string>() { GameSettingsData.DROPDOWN_NAME_LOW, GameSettingsData.DROPDOWN_NAME_HIGH });
        AntiAliasingDropdown.GetComponent<LocalizedDropdownTexts>().SetOptionKeys(new List<string>() { GameSettingsData.DROPDOWN_NAME_OFF, GameSettingsData.DROPDOWN_NAME_ON });
        EdgeDetectionDropdown.GetComponent<LocalizedDropdownTexts>().SetOptionKeys(new List<string>() { GameSettingsData.DROPDOWN_NAME_LOW, GameSettingsData.DROPDOWN_NAME_MEDIUM, GameSettingsData.DROPDOWN_NAME_HIGH });

        // The resolution entries are plain text rather than localisation keys, and their indices
        // line up with Screen.resolutions, which SetScreenResolution uses to look up the chosen
        // mode.
        ScreenResolutionDropdown.AddOptions(GetResolutionNames());
        FrameRateDropdown.GetComponent<LocalizedDropdownTexts>().SetOptionKeys(new List<string>() { GameSettingsData.DROPDOWN_NAME_UNLOCKED_FRAME_RATE, GameSettingsData.DROPDOWN_NAME_UNLOCKED_THIRTY_FPS, GameSettingsData.DROPDOWN_NAME_UNLOCKED_SIXTY_FPS });
        // The VSync order Off, On, Half lines up with the vSyncCount values 0, 1 and 2, because
        // SetVSyncCount passes the index straight through.
        VSyncDropdown.GetComponent<LocalizedDropdownTexts>().SetOptionKeys(new List<string>() { GameSettingsData.DROPDOWN_NAME_OFF, GameSettingsData.DROPDOWN_NAME_ON, GameSettingsData.DROPDOWN_NAME_HALF });

        BrightnessSlider.minValue = GameSettingsData.GAMMA_MIN;
        BrightnessSlider.maxValue = GameSettingsData.GAMMA_MAX;
        FieldOfViewSlider.minValue = GameSettingsData.FOV_MIN;
        FieldOfViewSlider.maxValue = GameSettingsData.FOV_MAX;

        OverallQualityDropdown.onValueChanged.AddListener(SetOverallQuality);
        ShadowQualityDropdown.onValueChanged.AddListener(SetShadowQuality);
        ShadowReflectionsDropdown.onValueChanged.AddListener(SetSSRQuality);
        VolumetricLightingDropdown.onValueChanged.AddListener(SetVolumetricLightingResolution);
        BloomDropdown.onValueChanged.AddListener(SetBloomQuality);
        AntiAliasingDropdown.onValueChanged.AddListener(SetAntiAliasingQuality);
        EdgeDetectionDropdown.onValueChanged.AddListener(SetEdgeDetectionQuality);
        ScreenResolutionDropdown.onValueChanged.AddListener(SetScreenResolution);
        FrameRateDropdown.onValueChanged.AddListener(SetFrameRate);
        VSyncDropdown.onValueChanged.AddListener(SetVSyncCount);
        BrightnessSlider.onValueChanged.AddListener(SetGammaBrightness);
        FieldOfViewSlider.onValueChanged.AddListener(SetFieldOfView);
    }

    protected override void LoadSettingsFromFile()
    {
        // The whole body of SetQualityCoroutine runs at once when it starts, because its only
        // yield comes at the end.
        StartCoroutine(SetQualityCoroutine());
    }

    private IEnumerator SetQualityCoroutine()
    {
        GameSettingsData savedSettings = Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData;

        if (savedSettings != null)
        {
            // The overall preset is applied first because SetOverallQuality clears the batch flag
            // when it returns, so the flag has to be raised after it. savedSettings comes from the
            // same SettingsData property that the setters write to, and a preset index can
            // therefore rewrite the stored per-feature fields before the lines below read them.
            // Index 4 (Custom) leaves them as stored.
            SetOverallQuality(savedSettings.OverallQuality);
            _isCurrentlySettingQualityPreset = true;

            SetShadowQuality(savedSettings.ShadowMapResolution);
            SetSSRQuality(savedSettings.ShadowReflections);
            SetVolumetricLightingResolution(savedSettings.VolumetricLight);
            SetBloomQuality(savedSettings.Bloom);
            SetAntiAliasingQuality(savedSettings.AntiAliasing);
            SetEdgeDetectionQuality(savedSettings.EdgeDetection);
            SetGammaBrightness(savedSettings.GammaBrightness);
            SetFieldOfView(savedSettings.FieldOfView);
            SetVSyncCount(savedSettings.VSync);
            SetFrameRate(savedSettings.FrameRate);
            SetScreenResolution(savedSettings.ScreenResolution);

            // With the flag cleared, later single changes from the user switch the overall
            // dropdown back to Custom again.
            _isCurrentlySettingQualityPreset = false;
        }

        yield return null;
    }

    /// <summary>
    /// Indices 0 to 3 are presets that set all six rendering options inside one batch. For example,
    /// index 3 matches index 2 except that volumetric lighting goes to Full (3) instead of Half
    /// (2). Index 4 (Custom) changes no option, and any other index only records the value. The
    /// flag is always cleared on exit.
    /// </summary>
    private void SetOverallQuality(int quality)
    {
        // Setting a dropdown's value from code fires its onValueChanged when the value differs.
        // This can re-enter this method once with the same index, and the inner call finds the
        // dropdown already set, so it does not loop again.
        OverallQualityDropdown.value = quality;
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.OverallQuality = quality;
        if (quality == 0)
        {
            _isCurrentlySettingQualityPreset = true;
            SetShadowQuality(0);
            SetSSRQuality(0);
            SetVolumetricLightingResolution(0);
            SetBloomQuality(0);
            SetAntiAliasingQuality(0);
            SetEdgeDetectionQuality(0);
        }
        else if (quality == 1)
        {
            _isCurrentlySettingQualityPreset = true;
            SetShadowQuality(1);
            SetSSRQuality(1);
            SetVolumetricLightingResolution(1);
            SetBloomQuality(1);
            SetAntiAliasingQuality(1);
            SetEdgeDetectionQuality(1);
        }
        else if (quality == 2)
        {
            _isCurrentlySettingQualityPreset = true;
            SetShadowQuality(2);
            SetSSRQuality(2);
            SetVolumetricLightingResolution(2);
            SetBloomQuality(1);
            SetAntiAliasingQuality(1);
            SetEdgeDetectionQuality(2);
        }
        else if (quality == 3)
        {
            _isCurrentlySettingQualityPreset = true;
            SetShadowQuality(2);
            SetSSRQuality(2);
            SetVolumetricLightingResolution(3);
            SetBloomQuality(1);
            SetAntiAliasingQuality(1);
            SetEdgeDetectionQuality(2);
        }
        else if (quality == 4)
        {
            _isCurrentlySettingQualityPreset = false;
        }

        _isCurrentlySettingQualityPreset = false;
    }

    /// <summary>
    /// The index is cast to Unity's ShadowResolution, so 0, 1 and 2 give Low, Medium and High. It
    /// also picks the shadow distance: 0 gives 100, 1 gives 500 and 2 gives 1500. Any other index
    /// leaves the distance unchanged.
    /// </summary>
    public void SetShadowQuality(int quality)
    {
        // The old value is compared before it is overwritten, so the cached shadow maps are
        // rebuilt only when the resolution really changes. Replaying the same value during a load
        // does not rebuild them.
        bool sameValue = Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.ShadowMapResolution == quality;
        ShadowQualityDropdown.value = quality;
            Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.ShadowMapResolution = quality;
        if (!sameValue)
        {
            ShadowMapCacheSystem.Instance.UpdateResolutionAll();
        }

        QualitySettings.shadowResolution = (ShadowResolution)quality;
        if (quality == 0)
        {
            QualitySettings.shadowDistance = 100;
        }
        else if (quality == 1)
        {
            QualitySettings.shadowDistance = 500;
        }
        else if (quality == 2)
        {
            QualitySettings.shadowDistance = 1500;
        }

        // A change made outside a batch no longer matches any preset, so the overall dropdown
        // moves to Custom (4).
        if (!_isCurrentlySettingQualityPreset)
        {
            SetOverallQuality(4);
        }
    }

    /// <summary>
    /// Three fixed reflection profiles. Higher levels use less downsampling (4, then 2, then 1) and
    /// more iterations (2, then 6, then 8). Level 2 also extends the maximum ray distance from 10
    /// to 100 and the blur radius to 2. Indices outside 0 to 2 only record the value.
    /// </summary>
    private void SetSSRQuality(int quality)
    {
        ShadowReflectionsDropdown.value = quality;
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.ShadowReflections = quality;
        if (quality == 0)
        {
            Player_Manager.Instance.Common.SSR.ssrDownsample = 4;
            Player_Manager.Instance.Common.SSR.iterations = 2;
            Player_Manager.Instance.Common.SSR.pixelStrideZCutoff = 67;
            Player_Manager.Instance.Common.SSR.pixelStride = 30;
            Player_Manager.Instance.Common.SSR.maxBlurRadius = 0;
            Player_Manager.Instance.Common.SSR.maxRayDistance = 10;
        }
        else if (quality == 1)
        {
            Player_Manager.Instance.Common.SSR.ssrDownsample = 2;
            Player_Manager.Instance.Common.SSR.iterations = 6;
            Player_Manager.Instance.Common.SSR.pixelStrideZCutoff = 67;
            Player_Manager.Instance.Common.SSR.pixelStride = 20;
            Player_Manager.Instance.Common.SSR.maxBlurRadius = 1;
            Player_Manager.Instance.Common.SSR.maxRayDistance = 10;
        }
        else if (quality == 2)
        {
            Player_Manager.Instance.Common.SSR.ssrDownsample = 1;
            Player_Manager.Instance.Common.SSR.iterations = 8;
            Player_Manager.Instance.Common.SSR.pixelStrideZCutoff = 100;
            Player_Manager.Instance.Common.SSR.pixelStride = 20;
            Player_Manager.Instance.Common.SSR.maxBlurRadius = 2;
            Player_Manager.Instance.Common.SSR.maxRayDistance = 100;
        }

        if (!_isCurrentlySettingQualityPreset)
        {
            SetOverallQuality(4);
        }
    }

    private void SetVolumetricLightingResolution(int quality)
    {
        VolumetricLightingDropdown.value = quality;
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.VolumetricLight = quality;
        // Index 0 turns the volumetric camera off and keeps its last resolution. Every other index
        // turns it on. Only 1, 2 and 3 also choose Quarter, Half or Full.
        if(quality == 0)
        {
            Player_Manager.Instance.Common.HxVolumetricCamera.enabled = false;
        }
        else
        {
            Player_Manager.Instance.Common.HxVolumetricCamera.enabled = true;
        }

        if (quality == 1)
        {
            Player_Manager.Instance.Common.HxVolumetricCamera.resolution = HxVolumetricCamera.Resolution.Quarter;
        }
        else if (quality == 2)
        {
            Player_Manager.Instance.Common.HxVolumetricCamera.resolution = HxVolumetricCamera.Resolution.Half;
        }
        else if (quality == 3)
        {
            Player_Manager.Instance.Common.HxVolumetricCamera.resolution = HxVolumetricCamera.Resolution.Full;
        }

        if (!_isCurrentlySettingQualityPreset)
        {
            SetOverallQuality(4);
        }
    }

    private void SetBloomQuality(int quality)
    {
        BloomDropdown.value = quality;
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.Bloom = quality;
        // If the default post-process profile has no Bloom entry, only the dropdown and the saved
        // value change. Index 0 turns on bloom's fast mode, and index 1 turns it off.
        Player_Manager.Instance.Common.DefaultCameraPostProcessVolume.profile.TryGetSettings(out Bloom bloom);
        if (bloom != null)
        {
            if (quality == 0)
            {
                bloom.fastMode.Override(true);
            }
            else if (quality == 1)
            {
                bloom.fastMode.Override(false);
            }
        }

        if (!_isCurrentlySettingQualityPreset)
        {
            SetOverallQuality(4);
        }
    }

    private void SetAntiAliasingQuality(int quality)
    {
        AntiAliasingDropdown.value = quality;
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.AntiAliasing = quality;
        // Temporal reprojection and adaptive sharpening are always switched on and off together,
        // as a single anti-aliasing option.
        if (quality == 0)
        {
            Player_Manager.Instance.Common.TemporalReprojection.enabled = false;
            Player_Manager.Instance.Common.AdaptiveSharpness.enabled = false;
        }
        else if (quality == 1)
        {
            Player_Manager.Instance.Common.TemporalReprojection.enabled = true;
            Player_Manager.Instance.Common.AdaptiveSharpness.enabled = true;
        }

        if (!_isCurrentlySettingQualityPreset)
        {
            SetOverallQuality(4);
        }
    }

    private void SetEdgeDetectionQuality(int quality)
    {
        EdgeDetectionDropdown.value = quality;
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.EdgeDetection = quality;
        // The edge-detection component interprets the index itself, so this setter passes it on
        // without checking its range.
        Player_Manager.Instance.Common.ToonEdgeDetection.SetEdgeDetectionQuality(quality);
        if (!_isCurrentlySettingQualityPreset)
        {
            SetOverallQuality(4);
        }
    }

    /// <summary>
    /// VSync is not part of any preset, so this setter never switches the overall dropdown to
    /// Custom. The index is used directly as Unity's vSyncCount: 1 waits for every vertical blank
    /// and 2 waits for every second one.
    /// </summary>
    private void SetVSyncCount(int quality)
    {
        VSyncDropdown.value = quality;
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.VSync = quality;
        QualitySettings.vSyncCount = quality;
    }

    public void SetGammaBrightness(float value)
    {
        BrightnessSlider.value = value;
        // The label shows one decimal place, so a value of 2.04 is displayed as "2.0" while the
        // full value is applied and saved.
        BrightnessSlider.GetComponentInChildren<Text>().text = $"{value:0.0}";
        Player_Manager.Instance.Common.GammaCorrection.GammaAdjustment = value;
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.GammaBrightness = value;
    }

    private void SetFieldOfView(float value)
    {
        FieldOfViewSlider.value = value;
        // The field of view is shown unformatted, goes directly to the player camera, and is saved
        // as given.
        FieldOfViewSlider.GetComponentInChildren<Text>().text = $"{value}";
        Player_Manager.Instance.Common.PlayerCamera.fieldOfView = value;
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.FieldOfView = value;
    }

    private List<string> GetResolutionNames()
    {
        List<string> resolutionNames = new List<string>(Screen.resolutions.Length);
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            // Each entry reads like "1920x1080 (60 Hz)". One entry is added per Screen.resolutions
            // item, in the same order.
            resolutionNames.Add($"{Screen.resolutions[i].width}x{Screen.resolutions[i].height} ({Screen.resolutions[i].refreshRate} Hz)");
        }
        return resolutionNames;
    }

    /// <summary>
    /// This is a static helper that returns text for display. It switches to a borderless
    /// full-screen window at the main display's rendering size and logs the values it reports.
    /// </summary>
    public static string SetToDisplayResolution()
    {
        CustomDebug.Log("Setting resolution to display resolution", DebugType.SettingMenus);
        Screen.SetResolution(Display.main.renderingWidth, Display.main.renderingHeight, FullScreenMode.FullScreenWindow);
        GetDisplayResolution();
        return Screen.currentResolution.ToString();
    }

    /// <summary>
    /// This only logs and reports the current resolution and changes nothing.
    /// </summary>
    public static string GetDisplayResolution()
    {
        CustomDebug.Log($"Screen.currentResolution: {Screen.currentResolution}", DebugType.SettingMenus);
        CustomDebug.Log($"Display.main.renderingWidth: {Display.main.renderingWidth}", DebugType.SettingMenus);
        CustomDebug.Log($"Display.main.renderingHeight: {Display.main.renderingHeight}", DebugType.SettingMenus);
        return Screen.currentResolution.ToString();
    }

    private void SetScreenResolution(int value)
    {
        // In the editor the method returns before changing anything, so the dropdown and the saved
        // value also stay as they were.
        if (Application.isEditor)
        {
            return;
        }

        // An out-of-range saved index falls back to the last entry. For example, with 12 modes
        // listed, an index of 15 becomes 11 and is logged as an error.
        if (value < 0 || value >= Screen.resolutions.Length)
        {
            value = Screen.resolutions.Length - 1;

            CustomDebug.Log($"ERROR. Invalid screen resolution. Setting to default: {value}", DebugType.SettingMenus, this);
        }
        ScreenResolutionDropdown.value = value;

        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.ScreenResolution = value;

        // Only width and height are taken from the chosen entry. The mode is always a borderless
        // full-screen window, whatever the full-screen dropdown shows.
        Screen.SetResolution(Screen.resolutions[value].width, Screen.resolutions[value].height, FullScreenMode.FullScreenWindow);
    }

    private void SetFrameRate(int value)
    {
        FrameRateDropdown.value = value;

        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.FrameRate = value;

        // The index order is Unlocked, 30 and 60. A target of -1 hands the frame rate back to the
        // platform default. Indices outside 0 to 2 only record the value.
        if (value == 0)
        {
            Application.targetFrameRate = -1;
        }
        else if(value == 1)
        {
            Application.targetFrameRate = 30;
        }
        else if (value == 2)
        {
            Application.targetFrameRate = 60;
        }
    }

    #region Performance Settings

    /// <summary>
    /// Each call moves one step through the cycle Low, BelowNormal, Normal, High and back to Low,
    /// then returns the new priority's name.
    /// </summary>
    public static string ChangeBackgroundLoadingPriority()
    {
        switch (Application.backgroundLoadingPriority)
        {
            case ThreadPriority.Low:
                Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
                break;
            case ThreadPriority.BelowNormal:
                Application.backgroundLoadingPriority = ThreadPriority.Normal;
                break;
            case ThreadPriority.Normal:
                Application.backgroundLoadingPriority = ThreadPriority.High;
                break;
            case ThreadPriority.High:
                Application.backgroundLoadingPriority = ThreadPriority.Low;
                break;
        }

        return Application.backgroundLoadingPriority.ToString();
    }

    /// <summary>
    /// This toggles between DistanceShadowmask and Shadowmask. Any other current mode is left as it
    /// is and only reported.
    /// </summary>
    public static string ShadowMaskMode()
    {
        switch (QualitySettings.shadowmaskMode)
        {
            case ShadowmaskMode.DistanceShadowmask:
                QualitySettings.shadowmaskMode = ShadowmaskMode.Shadowmask;
                break;
            case ShadowmaskMode.Shadowmask:
                QualitySettings.shadowmaskMode = ShadowmaskMode.DistanceShadowmask;
                break;
        }

        return QualitySettings.shadowmaskMode.ToString();
    }

    /// <summary>
    /// The following toggles flip one camera flag, component or game object and return its new
    /// state as "True" or "False".
    /// </summary>
    public static string OcclusionCulling()
    {
        Player_Manager.Instance.Common.PlayerCamera.useOcclusionCulling = !Player_Manager.Instance.Common.PlayerCamera.useOcclusionCulling;

        return Player_Manager.Instance.Common.PlayerCamera.useOcclusionCulling.ToString();
    }

    public static string PerformanceStats()
    {
        Player_Manager.Instance.Common.GraphyManager.gameObject.SetActive(!Player_Manager.Instance.Common.GraphyManager.gameObject.activeSelf);

        return Player_Manager.Instance.Common.GraphyManager.gameObject.activeSelf.ToString();
    }

    public static string TogglePerformanceLogger()
    {
        Player_Manager.Instance.Common.PerformanceLogger.gameObject.SetActive(!Player_Manager.Instance.Common.PerformanceLogger.gameObject.activeSelf);

        return Player_Manager.Instance.Common.PerformanceLogger.gameObject.activeSelf.ToString();
    }

    public static string Decals()
    {
        Player_Manager.Instance.Common.Decalicious.enabled = !Player_Manager.Instance.Common.Decalicious.enabled;

        return Player_Manager.Instance.Common.Decalicious.enabled.ToString();
    }

    /// <summary>
    /// This cycles -1 (unlocked), 30, 60, then back to unlocked. Any other current value, such as
    /// 120, restarts the cycle at -1. The VSync count is added to the result so both frame-pacing
    /// settings show together.
    /// </summary>
    public static string TargetFrameRate()
    {
        int targetFrameRate = Application.targetFrameRate;

        if (targetFrameRate == -1)
        {
            targetFrameRate = 30;
        }
        else if (targetFrameRate == 30)
        {
            targetFrameRate = 60;
        }
        else
        {
            targetFrameRate = -1;
        }

        Application.targetFrameRate = targetFrameRate;

        string vSync = $" [VSync: {QualitySettings.vSyncCount}]";

        return targetFrameRate.ToString() + vSync;
    }

    /// <summary>
    /// This steps the queued-frame limit through 0 to 4 and wraps: 4 becomes 5, which is reset to
    /// 0.
    /// </summary>
    public static string MaxQuedFrames()
    {
        int maxQueuedFrames = QualitySettings.maxQueuedFrames;
        maxQueuedFrames++;

        if (maxQueuedFrames > 4)
        {
            maxQueuedFrames = 0;
        }

        QualitySettings.maxQueuedFrames = maxQueuedFrames;

        return maxQueuedFrames.ToString();
    }

    /// <summary>
    /// The step size grows with the distance: +1 below 10, +5 below 20, and +100 after that. For
    /// example, 9 goes to 10, then 15, then 20, then 120. Reaching 2000 or more wraps to 0, so the
    /// preset value 1500 becomes 0 after five calls.
    /// </summary>
    public static string ShadowDistance()
    {
        if (QualitySettings.shadowDistance < 10)
        {
            QualitySettings.shadowDistance++;
        }
        else if (QualitySettings.shadowDistance < 20)
        {
            QualitySettings.shadowDistance += 5;
        }
        else
        {
            QualitySettings.shadowDistance += 100;
        }

        if (QualitySettings.shadowDistance >= 2000)
        {
            QualitySettings.shadowDistance = 0;
        }

        return QualitySettings.shadowDistance.ToString();
    }

    /// <summary>
    /// This cycles Disable, HardOnly, All, then Disable again.
    /// </summary>
    public static string ShadowsQuality()
    {
        switch (QualitySettings.shadows)
        {
            case ShadowQuality.Disable:
                QualitySettings.shadows = ShadowQuality.HardOnly;
                break;
            case ShadowQuality.HardOnly:
                QualitySettings.shadows = ShadowQuality.All;
                break;
            case ShadowQuality.All:
                QualitySettings.shadows = ShadowQuality.Disable;
                break;
        }

        return QualitySettings.shadows.ToString();
    }

    /// <summary>
    /// This adds 5 per call and wraps at 50 or above. For example, 45 becomes 50 and is then reset
    /// to 0, and a start of 4 runs 9, 14, … 49, then 0.
    /// </summary>
    public static string PixelLightCount()
    {
        QualitySettings.pixelLightCount += 5;
        if (QualitySettings.pixelLightCount >= 50)
        {
            QualitySettings.pixelLightCount = 0;
        }

        return QualitySettings.pixelLightCount.ToString();
    }

    public static string AdaptiveResolution()
    {
        Player_Manager.Instance.Common.MenuManager.AdaptiveResolutionManager.gameObject.SetActive(!Player_Manager.Instance.Common.MenuManager.AdaptiveResolutionManager.gameObject.activeSelf);

        return Player_Manager.Instance.Common.MenuManager.AdaptiveResolutionManager.gameObject.activeSelf.ToString();
    }

    /// <summary>
    /// This returns fixed text and changes nothing.
    /// </summary>
    public static string ShadowCachingDebug()
    {
        return "NA";
    }

    /// <summary>
    /// The caching camera is disabled first if one is found, then the cache system makes every
    /// light dynamic. After that, each CachedShadowMapLight that is found is disabled, and the
    /// Light on the same object is re-enabled so it keeps rendering normally. The result counts the
    /// components that were disabled.
    /// </summary>
    public static string DisableShadowCaching()
    {
        ShadowMapCachingCamera shadowMapCachingCamera = FindObjectOfType<ShadowMapCachingCamera>();
        if (shadowMapCachingCamera)
        {
            shadowMapCachingCamera.enabled = false;
        }

        ShadowMapCacheSystem.Instance.MakeAllLightsDynamic();
        CachedShadowMapLight[] cachedShadowMapLights = FindObjectsOfType<CachedShadowMapLight>();
        foreach (CachedShadowMapLight cachedShadowMapLight in cachedShadowMapLights)
        {
            cachedShadowMapLight.enabled = false;

            Light light = cachedShadowMapLight.GetComponent<Light>();
            if (light)
            {
                light.enabled = true;
            }
        }

        return $"{cachedShadowMapLights.Length} disabled";
    }

    public static string ToggleScreenResolution()
    {
        // A window narrower than the display's native width is treated as reduced, so it goes to
        // full native size. Otherwise it goes to half size, for example 2560x1440 becomes
        // 1280x720. The current full-screen flag is kept, and the returned word names the new
        // size.
        bool fullScreen = Screen.width < Display.main.systemWidth;
        if (fullScreen)
        {
            Screen.SetResolution(Display.main.systemWidth, Display.main.systemHeight, Screen.fullScreen);
        }
        else
        {
            Screen.SetResolution(Mathf.FloorToInt(Display.main.systemWidth * 0.5f), Mathf.FloorToInt(Display.main.systemHeight * 0.5f), Screen.fullScreen);
        }

        return fullScreen ? "Full" : "Half";
    }
    #endregion
}
