/// <summary>
/// Stops every audio log playing through the player's music manager when triggered.
/// </summary>
public class TA_StopAllVOs : TriggerAction {
    public override float Trigger() {
        Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.StopAllAudioLogs();
        return 0;
    }
}
