/// <summary>
/// Holds the carried object handed in on entry. When interact is pressed and the object can be
/// placed (outside forbidden zones, not overlapping, and over ground), it returns to the standard
/// state. Leaving this state drops the object.
/// </summary>
public class Player_Transition_DropObject : Player_Transition_Base {

    #region PRIVATE VARIABLES
    private PortableObject _portableObject;
    #endregion

    #region OVERRIDE METHODS
    public Player_Transition_DropObject(Player_Common common) : base(common) { }

    protected override StateElementType GetStateElementType() {
        return StateElementType.Carry;
    }

    /// <summary>
    /// This event is separate from the same-named event on the pickup class, so listeners for
    /// put-downs made here must subscribe to this one.
    /// </summary>
    public static event Player_Transition_PickUpObject.PortablePickup OnPortablePutDown;

    protected override void OnEnter(object passedObject) {
        // Anything that is not a PortableObject is ignored, and the previous reference stays.
        if (passedObject == null || !_playerCommon.IsObjectOfType(passedObject, typeof(PortableObject))) return;

        _portableObject = (PortableObject)passedObject;
    }

    protected override bool TransitionConditionsMet() {
        if (    _portableObject.IsInsideZoneWhereObjectCannotBePlaced
            ||  _portableObject.IsOverlapping()
            ||  !_portableObject.GroundCheck()) {

            return false;
        }
        
        return _playerInput.GetInteractDown();
    }

    protected override void ActivateTransition() {
        _playerManager.SetState(typeof(Player_State_Standard), null);
    }

    protected override void OnExitSkippable() {
        DropObject();
    }
    #endregion

    #region HELPER METHODS
    private void DropObject() {
        // The reference is cleared after LetGo, so a second call does nothing.
        if (_portableObject == null) return;
        OnPortablePutDown?.Invoke();

        _portableObject.LetGo(UnityEngine.Vector3.zero);
        _portableObject = null;
    }
    #endregion

}
