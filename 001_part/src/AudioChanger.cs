/*
 * Binds five volume sliders to FMOD mixer buses and to the saved settings object. CreateSettingsUI
 * gives each slider the shared volume range and a listener, then LoadSettingsFromFile pushes
 * stored values through those same setters. Because of this, the slider, the bus and the saved
 * value stay in step whether a change comes from the player or from loading. Each setter writes
 * the slider, sets one or more buses through RuntimeManager, then stores the value in the settings
 * data held by the save manager.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

public class AudioChanger : BaseSettingsChanger
{
    public Slider MasterVolumeSlider;
    public Slider MusicVolumeSlider;
    public Slider EffectsVolumeSlider;
    public Slider VoiceVolumeSlider;
    public Slider DeveloperCommentaryVolumeSlider;

    /// <summary>
    /// The listeners are the same setters that loading calls, so both paths apply a value the same
    /// way.
    /// </summary>
    protected override void CreateSettingsUI()
    {
        MasterVolumeSlider.minValue = GameSettingsData.VOLUME_MIN;
        MasterVolumeSlider.maxValue = GameSettingsData.VOLUME_MAX;
        MasterVolumeSlider.onValueChanged.AddListener(SetMasterVolume);

        MusicVolumeSlider.minValue = GameSettingsData.VOLUME_MIN;
        MusicVolumeSlider.maxValue = GameSettingsData.VOLUME_MAX;
        MusicVolumeSlider.onValueChanged.AddListener(SetMusicVolume);

        EffectsVolumeSlider.minValue = GameSettingsData.VOLUME_MIN;
        EffectsVolumeSlider.maxValue = GameSettingsData.VOLUME_MAX;
        EffectsVolumeSlider.onValueChanged.AddListener(SetEffectsVolume);

        VoiceVolumeSlider.minValue = GameSettingsData.VOLUME_MIN;
        VoiceVolumeSlider.maxValue = GameSettingsData.VOLUME_MAX;
        VoiceVolumeSlider.onValueChanged.AddListener(SetVoiceVolume);

        DeveloperCommentaryVolumeSlider.minValue = GameSettingsData.VOLUME_MIN;
        DeveloperCommentaryVolumeSlider.maxValue = GameSettingsData.VOLUME_MAX;
        DeveloperCommentaryVolumeSlider.onValueChanged.AddListener(SetDeveloperCommentaryVolume);
    }

    /// <summary>
    /// Assigning Slider.value raises onValueChanged when the value differs, so each setter called
    /// here re-enters itself once through its listener; that inner call finds the slider already at
    /// the value and does not recurse further.
    /// </summary>
    protected override void LoadSettingsFromFile()
    {
        GameSettingsData gameSettingsData = Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData;

        // With no settings data yet, the sliders and buses keep whatever values they already had.
        if (gameSettingsData == null)
        {
            return;
        }

        SetMasterVolume(gameSettingsData.MasterVolume);
        SetMusicVolume(gameSettingsData.MusicVolume);
        SetEffectsVolume(gameSettingsData.EffectsVolume);
        SetVoiceVolume(gameSettingsData.VoiceVolume);
        SetDeveloperCommentaryVolume(gameSettingsData.DeveloperCommentaryVolume);
    }

    private void SetMasterVolume(float value)
    {
        MasterVolumeSlider.value = value;
        RuntimeManager.GetBus(GameSettingsData.MASTER_BUS).setVolume(value);

        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.MasterVolume = value;
    }

    private void SetMusicVolume(float value)
    {
        MusicVolumeSlider.value = value;
        Bus musicBus = RuntimeManager.GetBus(GameSettingsData.MUSIC_BUS);
        musicBus.setVolume(value);
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.MusicVolume = value;
        // Trailer mode overrides only the bus; the slider and the saved MusicVolume keep the
        // chosen value, so a later call made outside trailer mode restores the audible music
        // level.
        if (BuildManager.TrailerMode)
        {
            musicBus.setVolume(0);
        }
    }

    private void SetEffectsVolume(float value)
    {
        // One slider drives six buses: effects, character and ambient, each with its
        // indirect-reverb counterpart, so all of them always share one level.
        EffectsVolumeSlider.value = value;
        RuntimeManager.GetBus(GameSettingsData.EFFECTS_BUS).setVolume(value);
        RuntimeManager.GetBus(GameSettingsData.INDIRECT_REVERB_EFFECT_BUS).setVolume(value);
        RuntimeManager.GetBus(GameSettingsData.CHARACTER_BUS).setVolume(value);
        RuntimeManager.GetBus(GameSettingsData.INDIRECT_REVERB_CHARACTER_BUS).setVolume(value);
        RuntimeManager.GetBus(GameSettingsData.AMBIENT_BUS).setVolume(value);
        RuntimeManager.GetBus(GameSettingsData.INDIRECT_REVERB_AMBIENT_BUS).setVolume(value);
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.EffectsVolume = value;
    }

    private void SetVoiceVolume(float value)
    {
        VoiceVolumeSlider.value = value;
        // The voice bus and its reverb bus are set together so they cannot drift apart.
        RuntimeManager.GetBus(GameSettingsData.VOICE_BUS).setVolume(value);
        RuntimeManager.GetBus(GameSettingsData.VOICE_BUS_REVERB).setVolume(value);
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.VoiceVolume = value;
    }

    /// <summary>
    /// Unlike the other setters this one is public, and it still moves the slider, so an outside
    /// caller keeps the UI and the saved value in step with the bus.
    /// </summary>
    public void SetDeveloperCommentaryVolume(float value)
    {
        DeveloperCommentaryVolumeSlider.value = value;
        RuntimeManager.GetBus(GameSettingsData.DEVELOPER_COMMENTARY_BUS).setVolume(value);
        Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.DeveloperCommentaryVolume = value;
    }
}
