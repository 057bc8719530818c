/*
 * Fires the trigger when player settings are reset by reloading the scene, staying subscribed only
 * while the component is enabled.
 */
using UnityEngine;

public class TriggerOnResetAllPlayerSettings : TriggerAbstract
{
    private void OnEnable()
    {
        Player_Common.OnResettingPlayerSettingsByReloadingScene += TriggerMe;
    }

    private void OnDisable()
    {
        Player_Common.OnResettingPlayerSettingsByReloadingScene -= TriggerMe;
    }

    private void TriggerMe()
    {
        Trigger();
    }
}
