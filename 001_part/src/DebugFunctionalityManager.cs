/*
 * Registers the debug menu's entries with a SettingsManagerCreator, each one pairing a settings
 * group with a static member of one of the changer types. Entries are sorted into four groups:
 * Debug for save data, logging, checkpoints, player state and resolution; Optimization for
 * performance statistics and culling; Trailer for camera and capture helpers; and Steam. The
 * method only declares what goes where, and building the UI is left to the creator.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugFunctionalityManager : MonoBehaviour
{
    /// <summary>
    /// DebugReferenceManager calls this once, right after SettingsManagerCreator.Initialize has
    /// been given the UI creator.
    /// </summary>
    public void InitializeDebugFunctionality(SettingsManagerCreator creator)
    {
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Debug, GameplayChanger.DisableShadowSinking);
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Debug, DebugChanger.ToggleDebugLog);
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Debug, GameplayChanger.UnlockAllLevels);
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Debug, GameplayChanger.ClearAllSaveData);
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Debug, DebugChanger.EnableQuickCheckpointInterval);
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Debug, DebugChanger.ToggleCheckpointIndicator);
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Debug, DebugChanger.GetCurrentPlayerState);
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Debug, DebugChanger.SetPlayerToStandardState);
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Debug, GraphicsChanger.GetDisplayResolution);
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Debug, GraphicsChanger.SetToDisplayResolution);

        // Performance-related entries are kept apart from general debugging.
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Optimization, GraphicsChanger.PerformanceStats);
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Optimization, GraphicsChanger.TogglePerformanceLogger);
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Optimization, GraphicsChanger.OcclusionCulling);

        // Tools for recording footage, such as no-clip instructions, camera shake and reset,
        // remote triggers and a pointer.
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Trailer, GameplayChanger.TrailerMode);
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Trailer, DebugChanger.NoClipInstructions);
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Trailer, DebugChanger.DebugCameraShaker);
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Trailer, DebugChanger.RemoteTrigger);
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Trailer, DebugChanger.ToggleTrailerPointer);
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Trailer, DebugChanger.ResetCamera);
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Trailer, DebugChanger.Add90DegreesRotation);

        // The Steam group has a single entry.
        creator.AddDebugFunctionality(SettingsManagerCreator.SettingsGroup.Steam, DebugChanger.SteamInfo);
    }
}
