/*
 * Builds a debug settings menu through a settings button UI creator and the reflection field
 * retriever. Initialize stores the creator and makes four group buttons. AddDebugFunctionality
 * then routes each supplied function to the group button chosen by the enum. The two private
 * builders walk the volume profile's active post-processing effects and a list of behaviours,
 * passing each to CreateSettingsForAllFields.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Rendering.PostProcessing;
using Rewired;

public class SettingsManagerCreator : MonoBehaviour
{
    /// <summary>
    /// These group names are given to the button factory, and each pairs with the enum member of
    /// the same name below.
    /// </summary>
    public static readonly string DEBUG_GROUP = "Debug";
    public static readonly string OPTIMIZATION_GROUP = "Optimization";
    public static readonly string TRAILER_GROUP = "Trailer";
    public static readonly string STEAM_API_GROUP = "Steam";
    public enum SettingsGroup
    {
        Debug,
        Optimization,
        Trailer,
        Steam,
    }

    public PostProcessVolume PostProcessVolume;
    public List<MonoBehaviour> MonoBehavioursToExposeAsSettings;
    private SettingsButtonUICreator _settingsButtonUiCreator;

    private SettingsGroupButton _debugGroup;
    private SettingsGroupButton _optimizationGroup;
    private SettingsGroupButton _trailerGroup;
    private SettingsGroupButton _SteamAPIGroup;

    /// <summary>
    /// Must run before AddDebugFunctionality, which otherwise passes null group fields and a null
    /// creator.
    /// </summary>
    public void Initialize(SettingsButtonUICreator settingsButton)
    {
        _settingsButtonUiCreator = settingsButton;
        CreateSettings();
    }

    private void CreateSettings()
    {
        _debugGroup = ReflectionFieldRetriever.CreateGroupButtonManually(_settingsButtonUiCreator, DEBUG_GROUP);
        _optimizationGroup = ReflectionFieldRetriever.CreateGroupButtonManually(_settingsButtonUiCreator, OPTIMIZATION_GROUP);
        _trailerGroup = ReflectionFieldRetriever.CreateGroupButtonManually(_settingsButtonUiCreator, TRAILER_GROUP);
        _SteamAPIGroup = ReflectionFieldRetriever.CreateGroupButtonManually(_settingsButtonUiCreator, STEAM_API_GROUP);
    }

    public void AddDebugFunctionality(SettingsGroup groupType, System.Func<string> action)
    {
        switch (groupType)
        {
            case SettingsGroup.Debug:
                ReflectionFieldRetriever.CreateDebugFunctionalityManually(_settingsButtonUiCreator, _debugGroup, action);
                break;
            case SettingsGroup.Optimization:
                ReflectionFieldRetriever.CreateDebugFunctionalityManually(_settingsButtonUiCreator, _optimizationGroup, action);
                break;
            case SettingsGroup.Trailer:
                ReflectionFieldRetriever.CreateDebugFunctionalityManually(_settingsButtonUiCreator, _trailerGroup, action);
                break;
            case SettingsGroup.Steam:
                ReflectionFieldRetriever.CreateDebugFunctionalityManually(_settingsButtonUiCreator, _SteamAPIGroup, action);
                break;
            // This is reached only for a value outside the four enum members, such as a cast
            // integer; it logs and adds nothing.
            default:
                Debug.Log("ERROR. Debug functionality is null", this);
                break;
        }
    }

    private void CreateSettingsForPostProcessingCameraEffects()
    {
        for (int i = 0; i < PostProcessVolume.profile.settings.Count; i++)
        {
            // Only effects toggled active in the profile get settings, and inactive ones are
            // skipped.
            if (PostProcessVolume.profile.settings[i].active)
            {
                ReflectionFieldRetriever.CreateSettingsForAllFields(PostProcessVolume.profile.settings[i], _settingsButtonUiCreator);
            }
        }
    }

    private void CreateExtraSettings()
    {
        // The toon edge detection component from the player manager is exposed first, ahead of
        // anything in the list.
        ReflectionFieldRetriever.CreateSettingsForAllFields(Player_Manager.Instance.Common.ToonEdgeDetection, _settingsButtonUiCreator);

        for (int i = 0; i < MonoBehavioursToExposeAsSettings.Count; i++)
        {
            // Null entries and behaviours disabled at the time this runs are skipped, so one
            // enabled later gets no settings.
            if (MonoBehavioursToExposeAsSettings[i] != null && MonoBehavioursToExposeAsSettings[i].enabled)
            {
                ReflectionFieldRetriever.CreateSettingsForAllFields(MonoBehavioursToExposeAsSettings[i], _settingsButtonUiCreator);
            }
        }
    }
}
