/// <summary>
/// Base for player state transitions. Each update it asks the subclass's condition and runs its
/// activation when the condition is true. By default the condition is false and the external hook
/// does nothing.
/// </summary>
public abstract class Player_Transition_Base : Player_StateElement {
    protected Player_Manager _playerManager;

    protected abstract void ActivateTransition();

    protected Player_Transition_Base(Player_Common common) : base(common) {
        _playerManager = Player_Manager.Instance;
    }

    protected override void OnUpdate() {
        if (TransitionConditionsMet()) {
            ActivateTransition();
        }
    }

    protected virtual bool TransitionConditionsMet() {
        return false;
    }

    public virtual void ActivateTransitionExternal() { }
}
