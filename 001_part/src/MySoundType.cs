/// <summary>
/// Whether a sound trigger action starts or stops its sound.
/// </summary>
public enum MySoundType
{
    Start,
    Stop
}
