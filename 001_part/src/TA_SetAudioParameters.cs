/*
 * Sets named parameters on the music manager's current FMOD music event instance according to the
 * chosen preset. Each case writes only the parameters it names, so any parameter it does not name
 * keeps the value set earlier.
 */
using System;


public class TA_SetAudioParameters : TriggerAction
{

    public AudioParameter MyParameter;

    public enum AudioParameter
    {
        Fast,
        Slow,
        Moody,
        Intense,
        BoLike
    }
	
    void SetParameters()
    {
        switch (MyParameter)
        {
            case AudioParameter.Fast:
                break;
            case AudioParameter.Slow:
                // Slow sets Fast 0 and Slow 1, Moody sets both to 0, and Intense sets both to 1.
                Player_Manager.Instance.Common.MusicManager.MusicEventInstance.setParameterValue("Fast", 0);
                Player_Manager.Instance.Common.MusicManager.MusicEventInstance.setParameterValue("Slow", 1);
                break;
            case AudioParameter.Moody:
                Player_Manager.Instance.Common.MusicManager.MusicEventInstance.setParameterValue("Fast", 0);
                Player_Manager.Instance.Common.MusicManager.MusicEventInstance.setParameterValue("Slow", 0);
                break;
            case AudioParameter.Intense:
                Player_Manager.Instance.Common.MusicManager.MusicEventInstance.setParameterValue("Fast", 1);
                Player_Manager.Instance.Common.MusicManager.MusicEventInstance.setParameterValue("Slow", 1);
                break;
            case AudioParameter.BoLike:
                // BoLike sets Crazy and Bo to 1 and leaves Fast and Slow at their previous values.
                Player_Manager.Instance.Common.MusicManager.MusicEventInstance.setParameterValue("Crazy", 1);
                Player_Manager.Instance.Common.MusicManager.MusicEventInstance.setParameterValue("Bo", 1);
                break;
            default:
                // Reached only when the field holds an integer cast outside the five named
                // members.
                throw new ArgumentOutOfRangeException();
        }
    }

    public override float Trigger()
    {
        SetParameters();
        return 0;
    }
}
