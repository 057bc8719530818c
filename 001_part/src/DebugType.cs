/// <summary>
/// The channel a CustomDebug message is logged to.
/// </summary>
public enum DebugType
{
    Temp,
    Standard,
    Audio,
    Building,
    Checkpoint,
    GameSaving,
    Logging,
    Optimization,
    PlatformAPIs,
    SceneLoading,
    SettingMenus,
    State,
    Triggers
}
