/*
 * Switches the SSR component on the player camera on, off or to its opposite state when the
 * trigger fires, returning 0 so no delay is added.
 */
using UnityEngine;

public class TA_ToggleSSR : TriggerAction
{
    #region Variables (serialized)

    public TA_ToggleGameObject.ActiveState SSR_State;
    #endregion variables
    #region Variables (private)

    private SSR _ssr;
    #endregion variables

    /// <summary>
    /// The camera's SSR component is looked up once here, so one added to the camera later is not
    /// picked up.
    /// </summary>
    private void Start()
    {
        _ssr = Player_Manager.Instance.Common.PlayerCamera.GetComponent<SSR>();
    }

    public override float Trigger()
    {
        // Without an SSR component on the camera the action does nothing and still reports no
        // delay.
        if (_ssr == null)
        {
            return 0;
        }

        switch (SSR_State)
        {
            case TA_ToggleGameObject.ActiveState.Activate:
                _ssr.enabled = true;
                break;
            case TA_ToggleGameObject.ActiveState.Deactivate:
                _ssr.enabled = false;
                break;
            case TA_ToggleGameObject.ActiveState.Toggle:
                _ssr.enabled = !_ssr.enabled;
                break;
        }
        return 0;
    }
}
