/*
 * Stops all events on one FMOD mixer bus when triggered, by mapping the chosen enum value to a bus
 * path and passing it to MusicManager.StopFmodBus. AllowFadeout picks FMOD's fade-out stop mode
 * over the immediate one.
 */
using FMOD.Studio;
using UnityEngine;

public class TA_StopAllFmodEvents : TriggerAction {

    public enum FmodBusToStop {
        AmbientSoundscape,
        Character,
        EFX,
        Music,
        Reverbs,
        VoiceOver
    }

    public FmodBusToStop MyFmodBusToStop = FmodBusToStop.EFX;

    public bool AllowFadeout;
    public override float Trigger() {

        // ALLOWFADEOUT lets events play their fade-out before stopping, while IMMEDIATE cuts them
        // off at once.
        STOP_MODE fadeOut = AllowFadeout ? STOP_MODE.ALLOWFADEOUT : STOP_MODE.IMMEDIATE;

        string busString = "";

        // Each enum value maps to one bus path under the in-game global bus. Adding a value to
        // FmodBusToStop also needs a new case here.
        switch(MyFmodBusToStop) {
            case FmodBusToStop.AmbientSoundscape:
                busString = "bus:/GlobalBus/Ingame/AmbientSoundScape";
                break;
            case FmodBusToStop.Character:
                busString = "bus:/GlobalBus/Ingame/Character";
                break;
            case FmodBusToStop.EFX:
                busString = "bus:/GlobalBus/Ingame/EFX";
                break;
            case FmodBusToStop.Music:
                busString = "bus:/GlobalBus/Ingame/Music";
                break;
            case FmodBusToStop.Reverbs:
                busString = "bus:/GlobalBus/Ingame/Reverbs";
                break;
            case FmodBusToStop.VoiceOver:
                busString = "bus:/GlobalBus/Ingame/Voiceover";
                break;
        }

        MusicManager.StopFmodBus(busString, fadeOut);
        return 0;
    }
}
