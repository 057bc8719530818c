/*
 * Trigger only logs that camera effects are not yet implemented and changes nothing.
 * SetCameraEffects reads chromatic aberration from the player's default post-process profile and
 * sets its intensity to 1.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class TA_ToggleCameraEffects : TriggerAction {


    public override float Trigger() {
        Debug.Log("Camera effects haven't been implemented yet!", this);


        return 0;
    }

    void SetCameraEffects() {
        ChromaticAberration CA = null;

        Player_Manager.Instance.Common.DefaultCameraPostProcessVolume.profile.TryGetSettings(out CA);

        CA.intensity.value = 1;
    }
}
