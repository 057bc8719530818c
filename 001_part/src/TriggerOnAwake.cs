/// <summary>
/// See description on TriggerAbstract.
/// </summary>
public class TriggerOnAwake : TriggerAbstract
{
    protected override void SecondAwake()
    {
        // Fires as soon as the base class runs SecondAwake.
        Trigger();
    }
}
