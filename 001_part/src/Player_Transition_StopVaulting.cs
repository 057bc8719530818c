/// <summary>
/// Transition from vaulting back to the standard state, passing no data. OnUpdate is overridden
/// empty, so this class runs no per-update check; the switch happens through
/// ActivateTransitionExternal.
/// </summary>
public class Player_Transition_StopVaulting : Player_Transition_Base
{
    public Player_Transition_StopVaulting(Player_Common common) : base(common) { }

    protected override StateElementType GetStateElementType()
    {
        return StateElementType.Airborne;
    }

    public override void ActivateTransitionExternal()
    {
        ActivateTransition();
    }

    protected override void ActivateTransition()
    {
        Player_Manager.Instance.SetState(typeof(Player_State_Standard), null);
    }

    protected override void OnUpdate()
    {
    }
}
