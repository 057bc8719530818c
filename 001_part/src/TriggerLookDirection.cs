/*
 * Tests a target against the main camera on each update for two optional conditions and calls
 * Trigger when an And or Or gate over them passes. One condition is whether the target lies within
 * part of the viewport; the other is whether a raycast to it is blocked. A condition set to
 * DoNotCheck takes the gate's neutral value, true for And and false for Or, so the other condition
 * decides alone. The camera is fetched once in SecondAwake; without it nothing is ever checked.
 */
using FullInspector;
using UnityEngine;

/// <summary>
/// See description on TriggerAbstract.
/// </summary>
public class TriggerLookDirection : TriggerAbstract
{
    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, so new instances start
    /// with OneShot set.
    /// </summary>
    public void Reset()
    {
        OneShot = true;
    }

    #region Variables (serialized)

    [InspectorTooltip("The point that the player needs to look towards and/or needs to be able to cast an unobstructed ray to.")]
    [InspectorHeader("Look Direction Settings:")]
    [InspectorDivider]
    public Transform Target;

    [InspectorTooltip("A value of '1' means it triggers AS SOON as something is in the viewport. Larger value means it triggers BEFORE it's in view, and lower value means it has to be closer to the center of the screen before it triggers.")]
    [InspectorRange(0.5f, 1.5f)]
    public float AngleOffsetPercentage = 1f;

    /// <summary>
    /// The window is symmetric: a value h accepts x strictly between 1 - h and h, so 1 gives 0 to 1
    /// and 0.8 gives 0.2 to 0.8, while 0.5 or below accepts no x.
    /// </summary>
    [InspectorRange(0,1f)]
    public float HorizontalMaxViewport = 1f;

    [InspectorRange(0, 1f)]
    public float VerticalMaxViewport = 1f;

    public enum DirectionCondition
    {
        DoNotCheck,
        PlayerLooksAt,
        PlayerLooksAwayFrom
    }
    [InspectorTooltip("Determine whether to trigger on the player looking AT or AWAY FROM the target - or not trigger on that at all.")]
    public DirectionCondition LookDirection;

    public enum GateType
    {
        And,
        Or
    }

    [InspectorTooltip("An ordinary logic gate. If checking for both 'direction' and 'obstruction', determine whether it's BOTH have to be true ('And'), or only one ('or').")]
    [InspectorIndent]
    [InspectorShowIf("CheckingForBothDirectionAndObstruction")]
    public GateType LogicGate;

    private bool CheckingForBothDirectionAndObstruction()
    {
        return LookDirection != DirectionCondition.DoNotCheck && Obstruction != ObstructionCondition.DoNotCheck;
    }

    public enum ObstructionCondition
    {
        DoNotCheck,
        Obstructed,
        Unobstructed
    }
    public ObstructionCondition Obstruction;

    [InspectorTooltip("A distance between the obstruction and the target shorter than this value will NOT be considered obstructed.")]
    public float ObstructionThreshold;

    [InspectorTooltip("The layers that can obstruct view (or you want to obstruct, anyway).")]
    public LayerMask ObstructingLayers;
    #endregion variables
    #region Variables (private)

    private Camera _playerCamera;
    /// <summary>
    /// These public fields hold the latest viewport position and condition results, and each check
    /// overwrites them.
    /// </summary>
    public Vector3 _currentViewportPosition;
    public bool directionConditionSuccess;
    public bool ObstructionConditionSuccess;

    #region Viewport

    /// <summary>
    /// These statics are shared by every instance and computed only while still zero, so later
    /// instances reuse the values from the first one that computed them with its own
    /// AngleOffsetPercentage.
    /// </summary>
    private static float _horizontalMaxAngle;
    private static float _verticalMaxAngle;
    #endregion viewport
    #endregion variables

    protected override void SecondAwake()
    {
        _playerCamera = Camera.main;

        if (_playerCamera == null)
        {
            return;
        }

        if (_horizontalMaxAngle == 0)
        {
            // The angle to the right viewport edge at the near plane is scaled by
            // AngleOffsetPercentage, used to rotate the forward direction about the camera up
            // axis, and stored as the resulting viewport x.
            Vector3 viewportEdgePoint = _playerCamera.ViewportToWorldPoint(new Vector3(1, 0.5f, _playerCamera.nearClipPlane));
            _horizontalMaxAngle = Vector3.Angle(_playerCamera.transform.forward, viewportEdgePoint - _playerCamera.transform.position);
            Vector3 directionToCompareTo = _playerCamera.transform.forward;
            directionToCompareTo = Quaternion.AngleAxis(_horizontalMaxAngle * AngleOffsetPercentage, _playerCamera.transform.up) * directionToCompareTo;
            _horizontalMaxAngle = _playerCamera.WorldToViewportPoint(_playerCamera.transform.position + directionToCompareTo).x;
        }
        if (_verticalMaxAngle == 0)
        {
            // The top edge direction is rotated about the camera up axis by AngleOffsetPercentage
            // degrees, and the resulting viewport y is stored.
            Vector3 viewportEdgePoint = _playerCamera.ViewportToWorldPoint(new Vector3(0.5f, 1, _playerCamera.nearClipPlane));
            _verticalMaxAngle = Vector3.Angle(_playerCamera.transform.forward, viewportEdgePoint - _playerCamera.transform.position);
            Vector3 directionToCompareTo = viewportEdgePoint - _playerCamera.transform.position;
            directionToCompareTo = Quaternion.AngleAxis(AngleOffsetPercentage, _playerCamera.transform.up) * directionToCompareTo;
            _verticalMaxAngle = _playerCamera.WorldToViewportPoint(_playerCamera.transform.position + directionToCompareTo).y;
        }
    }

    protected override void SecondUpdate()
    {
        base.SecondUpdate();
        if (!CanTrigger)
        {
            return;
        }
        if (_playerCamera == null)
        {
            return;
        }
        directionConditionSuccess = false;
        ObstructionConditionSuccess = false;
        if (LookDirection == DirectionCondition.DoNotCheck)
        {
            // Example: with LookDirection off, this is true under And and false under Or, so
            // either way the obstruction result alone decides.
            directionConditionSuccess = LogicGate == GateType.And;
        }
        else
        {
            if (IsOnScreen())
            {
                directionConditionSuccess = LookDirection == DirectionCondition.PlayerLooksAt;
            }
            else
            {
                directionConditionSuccess = LookDirection == DirectionCondition.PlayerLooksAwayFrom;
            }
        }

        if (Obstruction == ObstructionCondition.DoNotCheck)
        {
            ObstructionConditionSuccess = LogicGate == GateType.And;
        }
        else
        {
            if (IsObstructed())
            {
                ObstructionConditionSuccess = Obstruction == ObstructionCondition.Obstructed;
            }
            else
            {
                ObstructionConditionSuccess = Obstruction == ObstructionCondition.Unobstructed;
            }
        }

        // Trigger is called on every update the gate passes; with both conditions set to
        // DoNotCheck, an And gate passes every update and an Or gate never does.
        if (LogicGate == GateType.And)
        {
            if (directionConditionSuccess && ObstructionConditionSuccess)
            {
                Trigger();
            }
        }
        else
        {
            if (directionConditionSuccess || ObstructionConditionSuccess)
            {
                Trigger();
            }
        }
    }

    protected void OnOffScreen()
    {
        if (LookDirection == DirectionCondition.PlayerLooksAt)
        {
            return;
        }
        Trigger();
    }

    private bool IsObstructed()
    {
        RaycastHit hit;
        // The ray runs from the camera toward the target for at most 500 units, ignores trigger
        // colliders and hits only ObstructingLayers; no hit counts as unobstructed.
        if (Physics.Raycast(_playerCamera.transform.position, Target.position - _playerCamera.transform.position,
            out hit, 500, ObstructingLayers, QueryTriggerInteraction.Ignore))
        {
            // Example: with the target 10 units away and a hit at 8, a threshold of 1 gives 9 <
            // 10, which is obstructed, while a threshold of 3 gives 11, which is not.
            if (hit.distance + ObstructionThreshold < Vector3.Distance(_playerCamera.transform.position, Target.position))
            {
                return true;
            }
            return false;
        }

        return false;
    }

    private bool IsOnScreen()
    {
        if (_playerCamera == null)
        {
            return false;
        }

        _currentViewportPosition = _playerCamera.WorldToViewportPoint(Target.position);

        // A z of 0 or less means the target is behind the camera, which counts as off screen
        // whatever x and y are.
        if (!(_currentViewportPosition.z > 0)
            || !(_currentViewportPosition.x > 1 - HorizontalMaxViewport) || !(_currentViewportPosition.x < HorizontalMaxViewport)
            || !(_currentViewportPosition.y > 1 - VerticalMaxViewport) || !(_currentViewportPosition.y < VerticalMaxViewport))
        {
            return false;
        }
        return true;
    }
}
