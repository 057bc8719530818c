/// <summary>
/// The kind of work a Player_StateElement (behavior or transition) does.
/// </summary>
public enum StateElementType
{
    Move,
    Misc,
    Animation,
    Carry,
    Sound,
    Disable,
    Null,
    Jump,
    Look,
    Gravity,
    Airborne
}
