/// <summary>
/// Returns to the title screen through GameplayChanger when the action fires.
/// </summary>
public class TA_LoadTitleScreen : TriggerAction {
    public override float Trigger() {
        GameplayChanger.GoToTitleScreen();
        return 0;
    }
}
