/// <summary>
/// Passes while the referenced portable object is not being carried.
/// </summary>
public class SaveCondition_NotBeingCarried : SaveCondition_Base
{
    public PortableObject MyPortableObject;

    public override bool ConditionIsMet()
    {
        return !MyPortableObject.Carried;
    }

    public override string ErrorMessageWhenConditionIsNotMet()
    {
        return "Object is currently being carried by the player.";
    }
}
