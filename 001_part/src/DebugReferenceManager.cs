/*
 * Holds scene references to the settings changers and the debug-menu builders. The first time
 * MenuManager raises OnDebugModeEnabled while this component is enabled, it builds the debug menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugReferenceManager : MonoBehaviour
{
    /// <summary>
    /// Static, so other code can reach the loading root found during Initialize without holding a
    /// reference to this component.
    /// </summary>
    public static Loading_RootManager Loading_RootManager { get; private set; }
    public ControlsChanger ControlsChanger;
    public GraphicsChanger GraphicsChanger;
    public GameplayChanger GameplayChanger;
    public DebugChanger DebugChanger;
    public LanguageChanger LanguageChanger;

    public SettingsButtonUICreator SettingsButtonUiCreator;
    public DebugFunctionalityManager DebugFunctionalityManager;
    public SettingsManagerCreator SettingsManagerCreator;

    bool _hasBeenInitialized;

    private void OnEnable()
    {
        // Listens only while enabled, so a debug-mode event raised while this component is
        // disabled builds nothing.
        MenuManager.OnDebugModeEnabled += Initialize;
    }

    private void OnDisable()
    {
        MenuManager.OnDebugModeEnabled -= Initialize;
    }

    void Initialize()
    {
        // Later debug-mode events do nothing, which prevents the menu from being built twice.
        if(_hasBeenInitialized)
        {
            return;
        }

        Loading_RootManager = GameObject.FindObjectOfType<Loading_RootManager>();
        if(SettingsManagerCreator == null)
        {
            // Returns before setting the flag, so a later event tries the whole setup again.
            CustomDebug.Log("ERROR. Couldnt find SettingsManagerCreator!", DebugType.Standard, this);
            return;
        }
        SettingsManagerCreator.Initialize(SettingsButtonUiCreator);
        DebugFunctionalityManager.InitializeDebugFunctionality(SettingsManagerCreator);

        _hasBeenInitialized = true;
    }
}
