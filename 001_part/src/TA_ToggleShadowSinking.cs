/*
 * Sets the static ShadowFinder.SHADOW_SINKING_DISABLED flag when triggered, so the change affects
 * every ShadowFinder user and not just this object. While this component is enabled, the flag is
 * reset to enabled on a scene-reload reset. It is also reset when the component is disabled.
 */
using UnityEngine;

public class TA_ToggleShadowSinking : TriggerAction
{
    public TA_ToggleGameObject.ActiveState ShadowSinkingState;

    public override float Trigger()
    {
        switch (ShadowSinkingState)
        {
            case TA_ToggleGameObject.ActiveState.Activate:
                // The flag is inverted: Activate clears SHADOW_SINKING_DISABLED, and Deactivate
                // sets it.
                ShadowFinder.SHADOW_SINKING_DISABLED = false;
                break;
            case TA_ToggleGameObject.ActiveState.Deactivate:
                ShadowFinder.SHADOW_SINKING_DISABLED = true;  
                break;
            case TA_ToggleGameObject.ActiveState.Toggle:
                ShadowFinder.SHADOW_SINKING_DISABLED = !ShadowFinder.SHADOW_SINKING_DISABLED;
                break;
        }

        return 0;
    }

    void OnEnable() {
        Player_Common.OnResettingPlayerSettingsByReloadingScene += EnableShadowSinking;
    }

    void OnDisable()
    {
        // Resets first so that sinking is not left off after this object goes away, then unhooks.
        EnableShadowSinking();
        Player_Common.OnResettingPlayerSettingsByReloadingScene -= EnableShadowSinking;
    }

    public void EnableShadowSinking() {
        ShadowFinder.SHADOW_SINKING_DISABLED = false;
    }

    public void DisableShadowSinking() {
        ShadowFinder.SHADOW_SINKING_DISABLED = true;
    }
}
