/*
 * Switches the player's overload SSR on, off or flips it when triggered, using the SSR cached from
 * the player's common component at Start. While this component is enabled, a handler is hooked to
 * the scene-reload reset event so that overload is turned off on reset. Disabling the component
 * also turns overload off and unhooks that handler.
 */
using UnityEngine;

public class TA_ToggleOverloadSSR : TriggerAction {
    private Player_Common _common;
    private SSR _ssr;
    public TA_ToggleGameObject.ActiveState OverloadSSRState;


    /// <summary>
    /// Subscribes here because the first OnEnable runs before Start, while _ssr is still null.
    /// </summary>
    private void Start() {
        _ssr = Player_Manager.Instance.Common.SSR;
        Player_Common.OnResettingPlayerSettingsByReloadingScene += _ssr.DisableOverloadSSR;
    }

    private void OnEnable() {
        // Re-subscribes only on later enables, once Start has cached _ssr, so the handler is not
        // added twice on the first enable.
        if(_ssr != null) {
            Player_Common.OnResettingPlayerSettingsByReloadingScene += _ssr.DisableOverloadSSR;
        }
    }

    public override float Trigger() {

        switch(OverloadSSRState) {
            case TA_ToggleGameObject.ActiveState.Activate:
                _ssr.EnableOverloadSSR();
                break;
            case TA_ToggleGameObject.ActiveState.Deactivate:
                _ssr.DisableOverloadSSR();
                break;
            case TA_ToggleGameObject.ActiveState.Toggle:
                // Toggle reads the current state from the SSR rather than keeping its own copy.
                if(_ssr.IsOverloadSSREnabled) {
                    _ssr.DisableOverloadSSR();
                }
                else {
                    _ssr.EnableOverloadSSR();
                }
                break;
        }

        return 0;
    }

    /// <summary>
    /// Before Start has run, _ssr is null and there is nothing to undo.
    /// </summary>
    private void OnDisable() {
        if(_ssr == null) {
            return;
        }
        _ssr.DisableOverloadSSR();
        Player_Common.OnResettingPlayerSettingsByReloadingScene -= _ssr.DisableOverloadSSR;
    }
}
