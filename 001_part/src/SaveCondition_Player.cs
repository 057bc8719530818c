/// <summary>
/// Save condition on the player. It requires four things: grounded long enough, on a lit floor, not
/// standing on a platform that is moving, and not sinking or respawning. Each check stores its
/// result in a field, and the error message reads those fields. Because &amp;&amp; stops at the
/// first failure, later fields keep the value from the last time their check ran.
/// </summary>
public class SaveCondition_Player : SaveCondition_Base
{
    /// <summary>
    /// GroundedTime must be strictly greater than this, so a GroundedTime of exactly 0.5 still
    /// fails.
    /// </summary>
    private const float MIN_GROUNDED_TIME = 0.5f;

    private bool _isGrounded;
    private bool _floorIsLit;
    private bool _isOnMovingPlatform;

    /// <summary>
    /// Static, so toggling it affects every player condition at once.
    /// </summary>
    private static bool _disableGroundedConditionForDex = false;

    public override bool ConditionIsMet()
    { 
        return IsGrounded() && IsOnLitFloor() && !IsOnMovingPlatform() && !Player_Manager.Instance.CurrentlySinkingOrRespawning;
    }

    private bool IsGrounded()
    {
        if (_disableGroundedConditionForDex)
        {
            return true;
        }

        _isGrounded = Player_Manager.Instance.Common.IsGrounded
            && Player_Manager.Instance.Common.GroundedTime > MIN_GROUNDED_TIME;

        return _isGrounded;
    }

    public static void ToggleGroundedConditionForDex(bool playingDex)
    {
        _disableGroundedConditionForDex = playingDex;
    }

    private bool IsOnLitFloor()
    {
        // The state/transition to go into sinking handles the shadow for you
        _floorIsLit = !Player_Manager.Instance.Common.PlayerShadowFinder.AllFloorPointsAreInShadow;
        return _floorIsLit;
    }

    private bool IsOnMovingPlatform()
    {
        // Without a grounded-to object, the player counts as not on a moving platform.
        if (Player_Manager.Instance.Common.MovingObjectPlayerIsGroundedTo != null)
        {
            _isOnMovingPlatform = Player_Manager.Instance.Common.MovingObjectPlayerIsGroundedTo.IsCurrentlyMovingOrRotating;
        }
        else
        {
            _isOnMovingPlatform = false;
        }

        return _isOnMovingPlatform;
    }

    public override string ErrorMessageWhenConditionIsNotMet()
    {
        // The grounded entry joins the bool and GroundedTime with no separator, for example
        // "True0.7".
        return string.Format("{0}:{1}; {2}:{3}; {4}:{5}; {6}: {7}",
            "Is Grounded", _isGrounded.ToString() + Player_Manager.Instance.Common.GroundedTime,
            "Floor is lit", _floorIsLit,
            "On moving platform", _isOnMovingPlatform,
            "Is currently sinking/respawning", Player_Manager.Instance.CurrentlySinkingOrRespawning);
    }
}
