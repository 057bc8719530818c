/// <summary>
/// Returns from ShadowSinking to Standard as soon as any floor point is lit.
/// </summary>
public class Player_Transition_ShadowSinkToStandard : Player_Transition_Base
{
    /*** PUBLIC METHODS ***/

    // Constructor
    public Player_Transition_ShadowSinkToStandard(Player_Common common) : base(common) { }

    /*** PROTECTED METHODS ***/

    protected override StateElementType GetStateElementType()
    {
        return StateElementType.Move;
    }

    // There is nowhere to sink into, so transition ShadowSinking back to Standard
    protected override bool TransitionConditionsMet()
    {
        return !_playerShadowFinder.AllFloorPointsAreInShadow;
    }

    protected override void ActivateTransition()
    {
        // Stop effect
        if (_playerCommon.ShadowDeathEffect != null)
        {
            _playerCommon.ShadowDeathEffect.StopEffect();
        }

        _playerManager.SetState(typeof(Player_State_Standard), null);
    }
}
