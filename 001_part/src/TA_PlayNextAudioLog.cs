/// <summary>
/// If the build uses voice-over audio, tells the shared audio log player to play its next log, with
/// zero delay; subclasses can override PlayAudio.
/// </summary>
public class TA_PlayNextAudioLog : TriggerAction
{
    protected AudioLogPlayer _audioLogPlayer;

    public override float Trigger()
    {
        if (!BuildManager.UseVoiceOverAudio)
            return 0;
        PlayAudio();
        return 0;
    }

    protected virtual void PlayAudio() {
        Player_Manager.Instance.Common.MusicManager.AudioLogPlayer.PlayNextAudioLog();
    }
}
