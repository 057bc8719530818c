/*
 * Start builds the panel UI and then loads stored values; while enabled, each subclass reloads
 * whenever GameSaveManager raises OnLoadingGameSettings.
 */
using UnityEngine;

public abstract class BaseSettingsChanger : MonoBehaviour
{
    protected abstract void CreateSettingsUI();

    protected abstract void LoadSettingsFromFile();

    protected void OnEnable()
    {
        GameSaveManager.OnLoadingGameSettings += LoadSettingsFromFile;
    }

    protected void OnDisable()
    {
        GameSaveManager.OnLoadingGameSettings -= LoadSettingsFromFile;
    }
    
    protected void Start()
    {
        CreateSettingsUI();
        LoadSettingsFromFile();
    }
}
