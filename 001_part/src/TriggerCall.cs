/// <summary>
/// See description on TriggerAbstract.
/// </summary>
public class TriggerCall : TriggerAbstract
{
}
