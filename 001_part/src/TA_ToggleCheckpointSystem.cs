/// <summary>
/// Turns the save manager's checkpoint system on or off when triggered, and turns it back on
/// whenever this component is disabled.
/// </summary>
public class TA_ToggleCheckpointSystem : TriggerAction {

    public bool EnableCheckpointSystem = true;

    public override float Trigger() {

        SaveManager.ToggleCheckpointSystem(EnableCheckpointSystem);


        return 0;

    }
    void OnDisable() {
        SaveManager.ToggleCheckpointSystem(true);

    }

}
