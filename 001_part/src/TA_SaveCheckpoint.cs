/// <summary>
/// Saves all game data through SaveManager when triggered, with no delay.
/// </summary>
public class TA_SaveCheckpoint : TriggerAction
{
    public override float Trigger()
    {
        SaveManager.SaveAll();
        return 0;
    }
}
