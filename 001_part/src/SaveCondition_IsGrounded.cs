/*
 * Save condition for a portable object on the same GameObject. It is met while that object reports
 * being grounded. If none is found it logs and disables itself, and the base OnDisable then drops
 * it from the global list.
 */
using UnityEngine;

public class SaveCondition_IsGrounded : SaveCondition_Base
{
    private PortableObject _portableObject;

    /*** UNITY METHODS ***/
    
    void Start()
    {
        _portableObject = GetComponent<PortableObject>();

        if(_portableObject == null)
        {
            Debug.Log("ERROR. Needs portable object!", this);
            // Disabling stops later ConditionIsMet calls from reading a null reference.
            enabled = false;
        }
    }

    public override bool ConditionIsMet()
    {
        return _portableObject.IsGrounded;
    }

    public override string ErrorMessageWhenConditionIsNotMet()
    {
        return "Object not grounded - as of 3/4/2018 objects cannot fall in the air anylonger, so are you sure you need this save condition?";
    }
}
