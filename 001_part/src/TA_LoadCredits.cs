/// <summary>
/// Switches to the end credits, passing along whether the loading fade-out is disabled.
/// </summary>
public class TA_LoadCredits : TriggerAction {
    public bool DisableLoadingFadeout;

    public override float Trigger() {
        GameplayChanger.GoToEndCredits(DisableLoadingFadeout);
        return 0;
    }
}
