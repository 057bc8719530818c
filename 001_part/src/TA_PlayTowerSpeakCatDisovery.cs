/*
 * Chooses which cat voice-over to play: the first _catVOs entry whose prefixed path is not yet
 * unlocked. Once all five are unlocked, it cycles through them with a static counter that every
 * instance shares for the session.
 */
using UnityEngine;

// ReSharper disable once InconsistentNaming
internal class TA_PlayTowerSpeakCatDisovery : TA_PlayTowerSpeak
{
    /// <summary>
    /// Starts at -1 so the first increment gives index 0. With all entries unlocked, successive
    /// picks are 0, 1, 2, 3, 4, 0 and so on.
    /// </summary>
    private static int _numberOfVOsPlayedThisSession=-1;

    // ReSharper disable once RedundantNameQualifier
    private string[] _catVOs = new string[] {
        "Independent_IB_Four_Legged_Fluff_Ball", "Independent_IB_Cat_Under_Ladder", "Independent_IB_Lux_Up_To_Me",
        "Independent_IB_Crossed_Paths_With_Lux", "Independent_IB_Lux_Sit"
    };

    private string GetNextCatVO() {
        for (int i = 0; i < _catVOs.Length; i++) {
            
            if (!CheckIfVOHasAlreadyBeenPlayed(PREFIX_VOICE_PATH + _catVOs[i])) {
                return _catVOs[i];
            }
        }
        _numberOfVOsPlayedThisSession++;
        if (_numberOfVOsPlayedThisSession > (_catVOs.Length - 1)) {
            _numberOfVOsPlayedThisSession = 0;
        }
        return _catVOs[_numberOfVOsPlayedThisSession];
    }

    protected override string GetVoicePath() {
        return PREFIX_VOICE_PATH + GetNextCatVO();
    }

}
