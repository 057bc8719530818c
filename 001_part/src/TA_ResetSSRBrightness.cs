/// <summary>
/// When triggered, resets the brightness of the player's SSR, which Start caches from the player
/// manager.
/// </summary>
public class TA_ResetSSRBrightness : TriggerAction
{
    private Player_Common _common;
    private SSR _ssr;

    private void Start()
    {
        _ssr = Player_Manager.Instance.Common.SSR;
    }

    public override float Trigger()
    {
        _ssr.ResetSSRBrightness();
        return 0;
    }
}
