/// <summary>
/// Checkpoint-local condition. It passes when any registered portable object sits inside the box
/// collider of the Checkpoint on the same GameObject. It returns false if there is no Checkpoint or
/// no portable objects.
/// </summary>
public class SaveCondition_PortableShouldBeInsideCheckpoint : SaveCondition_Base
{
    private Checkpoint _checkpoint;

    /*** UNITY METHODS ***/

    void OnEnable()
    {
        // Clears the flag that the base OnEnable and OnDisable test before touching the shared
        // global list.
        IsGlobalSaveCondition = false;
    }

    void Start()
    {
        _checkpoint = GetComponent<Checkpoint>();
    }

    public override bool ConditionIsMet()
    {
        return CheckIfPortableIsInsideCheckpoint();
    }

    public override string ErrorMessageWhenConditionIsNotMet()
    {
        return "PortableObject needs to be inside checkpoint";
    }

    private bool CheckIfPortableIsInsideCheckpoint()
    {
        for (int i = 0; i < PortableObject.ALL_PORTABLES.Count; i++)
        {
            if (_checkpoint != null && PortableObject.ALL_PORTABLES[i].transform != null
                && StaticHelperClass.IsInsideBoundaryBox(_checkpoint.BoxCollider, PortableObject.ALL_PORTABLES[i].transform))
            {
                return true;
            }
        }

        return false;
    }
}
