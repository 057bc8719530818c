/// <summary>
/// The hardware the player is currently using, so the GUI can show the matching button prompts.
/// </summary>
public enum InputHardwareType
{
    Keyboard,
    Xbox360,
    XboxOne,
    Playstation3,
    Playstation4
}
