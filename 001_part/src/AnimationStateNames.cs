/// <summary>
/// The names of the bool parameters of the camera root's Animator.
/// </summary>
public static class AnimationStateNames
{
    public const string TITLE_SCREEN_ANIMATION = "TitleScreenAnimation";
    public const string WAKE_UP_START_ROOM_DIZZY_IDLE = "WakeUpStartRoomDizzyIdle";
    public const string WAKE_UP_START_ROOM_DIZZY = "WakeUpStartRoomDizzy";
    public const string WAKE_UP_ELEVATOR_CRASH_IDLE = "WakeUpElevatorCrashIdle";
    public const string WAKE_UP_ELEVATOR_CRASH = "WakeUpElevatorCrash";
    public const string WAKE_UP_OVERLOAD_EVENT = "WakeUpOverloadEvent";
    public const string RESET_TO_DEFAULT_POV_ANIMATION = "ResetToDefaultPOVAnimation";
}
