/*
 * Keeps the player in the Useless state with the gameplay GUI hidden while this component is
 * active. Start applies the state once the player exists. Update reapplies it whenever something
 * else has changed the state. Disabling the component returns the player to the Standard state,
 * shows the GUI again and clears four wake-up camera animator flags.
 */
using UnityEngine;

public class WakeUpEventManager : MonoBehaviour
{
    void Start()
    {
        if (Player_Manager.Instance == null)
        {
            Debug.Log("Player not initialized yet");
            return;
        }
        Player_Manager.Instance.SetState(typeof(Player_State_Useless));

        if (GameplayGUIManager.Instance != null)
            GameplayGUIManager.Instance.HideGameGUI(true);
    }
    void Update()
    {
        SetPlayerToUseless();
    }

    void SetPlayerToUseless()
    {
        // Skips the switch when no player exists yet or it is already Useless, so the state, GUI
        // and log are not reset every frame.
        if (Player_Manager.Instance == null || (Player_Manager.Instance.CurrentState is Player_State_Useless))
            return;

        Player_Manager.Instance.SetState(typeof(Player_State_Useless));
        if (GameplayGUIManager.Instance != null)
            GameplayGUIManager.Instance.HideGameGUI(true);
        CustomDebug.Log("SetPlayerToUseless", DebugType.State, this);
    }

    void OnDisable()
    {
        Player_Manager.Instance.SetState(typeof(Player_State_Standard));
        GameplayGUIManager.Instance.HideGameGUI(false);
        Player_Manager.Instance.Common.CameraRootAnimator.SetBool(AnimationStateNames.WAKE_UP_START_ROOM_DIZZY_IDLE, false);
        Player_Manager.Instance.Common.CameraRootAnimator.SetBool(AnimationStateNames.WAKE_UP_START_ROOM_DIZZY, false);
        Player_Manager.Instance.Common.CameraRootAnimator.SetBool(AnimationStateNames.WAKE_UP_ELEVATOR_CRASH_IDLE, false);
        Player_Manager.Instance.Common.CameraRootAnimator.SetBool(AnimationStateNames.WAKE_UP_ELEVATOR_CRASH, false);
    }
}
