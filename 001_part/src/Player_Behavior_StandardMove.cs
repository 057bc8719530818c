/*
 * Moves the player by physics. Each FixedUpdate reads input, sets the direction flags on the
 * shared common object, and picks a target speed from the grounded or airborne settings. It then
 * adjusts that speed and the gravity multiplier for slopes, applies speed-squared horizontal drag,
 * and passes a ground-aligned move vector to AccelerateInDirection. Each Update can rotate the
 * rigidbody's velocity by the body's yaw change since the previous Update, so momentum follows
 * turning. Order matters: target speed reads the forward flag that UpdateMovementDirection has
 * just set.
 */
using System;
using UnityEngine;

public class Player_Behavior_StandardMove : Player_Behavior_Base {

    #region PROTECTED VARIABLES
    protected bool _anyMovementInput;
    protected Vector2 _movementInput;
    protected float _currentTargetSpeed = 8f;
    #endregion

    #region OVERRIDE METHODS
    public Player_Behavior_StandardMove(Player_Common common) : base(common) { }

    protected override StateElementType GetStateElementType() {
        return StateElementType.Move;
    }

    protected override void OnFixedUpdate() {
        UpdateInput();
        UpdateMovementDirection();

        UpdateDesiredTargetSpeed();
        ApplyHorizontalDrag();
        ApplyMovement();
    }

    protected override void OnUpdate() {
        // While time is stopped, neither the velocity rotation nor the stored body angle changes.
        if (Mathf.Abs(Time.timeScale) < float.Epsilon)
            return;

        // It needs to be one step behind the platform
        CheckIfShouldRotateVelocityWithPlayer();
        _playerCommon.PreviousBodyAngle = _playerBodyTransform.eulerAngles.y;
    }
    #endregion

    #region PROTECTED METHODS
    private void UpdateInput() {
        _anyMovementInput = _playerInput.GetMove();
        _movementInput = _playerInput.GetMovementVector();
    }

    private Vector3 CurveMovementInput() {
        // This is x's share of the total input, so (0.5, 0.5) gives 0.5. Zero input gives 0/0 =
        // NaN, and the input is returned unchanged.
        float yPercent = Mathf.Abs(_movementInput.x) / (Mathf.Abs(_movementInput.x) + Mathf.Abs(_movementInput.y));
        
        if (float.IsNaN(yPercent)) return _movementInput;
			
        float curveValue = _playerMovementSettings.MovementDirectionCurve.Evaluate(yPercent);

        return Vector2.Lerp(Vector2.up * _movementInput.y, Vector2.right * _movementInput.x, curveValue);
    }

    protected virtual void UpdateMovementDirection() {
        _playerCommon.IsMovingForward = _movementInput.y > 0;
        _playerCommon.IsMovingBackward = _movementInput.y < 0;
        _playerCommon.IsMovingRight = _movementInput.x > 0;
        _playerCommon.IsMovingLeft = _movementInput.x < 0;
    }

    protected virtual void UpdateDesiredTargetSpeed() {
        if (_movementInput == Vector2.zero) return;

        float finalSpeed;
        float forwardSpeed;

        // The forward weight is the raw absolute y, while the strafe weight is x's share. For
        // example, input (0.7, 0.7) with forward speed 6 and strafe speed 4 gives Lerp(0, 6, 0.7)
        // = 4.2, then Lerp(4.2, 4, 0.5) = 4.1.
        var yPercent = Mathf.Abs(_movementInput.y);
        var xPercent = Mathf.Abs(_movementInput.x) / (Mathf.Abs(_movementInput.x) + Mathf.Abs(_movementInput.y));

        if (_playerCommon.IsGrounded) {
            // Any y that is not positive, zero included, selects the backward speed. With y at
            // zero it is weighted by 0, so only the strafe speed counts.
            forwardSpeed = _playerCommon.IsMovingForward ? _playerMovementSettings.ForwardSpeedGrounded : _playerMovementSettings.BackwardSpeedGrounded;

            if (_playerMovementSettings.SeparateDirectionSpeedsGrounded) {
                finalSpeed = Mathf.Lerp(0, forwardSpeed, yPercent);
                finalSpeed = Mathf.Lerp(finalSpeed, _playerMovementSettings.StrafeSpeedGrounded, xPercent);
            }
            else {
                finalSpeed = _playerMovementSettings.SpeedGrounded;
            }
        }
        else {
            forwardSpeed = _playerCommon.IsMovingForward ? _playerMovementSettings.ForwardSpeedAirborne : _playerMovementSettings.BackwardSpeedAirborne;

            if (_playerMovementSettings.SeparateDirectionSpeedsAirborne) {
                finalSpeed = Mathf.Lerp(0, forwardSpeed, yPercent);
                finalSpeed = Mathf.Lerp(finalSpeed, _playerMovementSettings.StrafeSpeedAirborne, xPercent);
            }
            else {
                finalSpeed = _playerMovementSettings.SpeedAirborne;
            }
        }

        finalSpeed = AdjustToSlopes(finalSpeed);
        _currentTargetSpeed = finalSpeed * _playerCommon.ExternalSpeedMultiplier * _playerCommon.LevelSpecificMovementMultiplier;
    }

    protected virtual float AdjustToSlopes(float finalSpeed) {
        // Reset on each call so a modifier from an earlier slope does not carry over. This covers
        // the airborne case too, which returns right after.
        _playerCommon.ExternalGravityMultiplier = 1;

        if (!_playerCommon.IsGrounded) {
            return finalSpeed;
        }

        // Samples the ground one unit ahead in the velocity direction, or directly below when
        // velocity is zero, since normalizing zero gives zero. The ray is cast along gravity for
        // half the collider height plus groundCheckDistance and ignores triggers.
        var forwardRaycast = _playerBodyTransform.position + Vector3.Normalize(_playerRigidbody.velocity);
        var tempGravityDirection = _playerCommon.GravityDirection;
        float raycastDistance = _playerCollider.height / 2 + _playerAdvancedSettings.groundCheckDistance;
        
        RaycastHit slopeHit;
        Vector3 temp_contactNormal = Vector3.zero;

        if (Physics.Raycast(forwardRaycast, tempGravityDirection, out slopeHit, raycastDistance, Player_Common.GetCollisionLayerMask(_playerGameObject.layer), QueryTriggerInteraction.Ignore)) {
            temp_contactNormal = slopeHit.normal;
        }
        else {
            return finalSpeed;
        }

        // This branch handles ground ahead at a different slope, with squared speed above 15
        // (about 3.9 m/s). If that ground is higher and the current ground is steeper than about
        // 26 degrees (normal y below 0.9), the upward gravity modifier applies; if it is lower,
        // the downward one applies.
        if (Mathf.Abs(_playerCommon.GroundContactNormal.y - temp_contactNormal.y) > 0.1f && _playerRigidbody.velocity.sqrMagnitude > 15) {
            if (slopeHit.point.y > _playerCommon.GroundHitPoint.y && _playerCommon.GroundContactNormal.y < 0.9f) {
                _playerCommon.ExternalGravityMultiplier = _playerAdvancedSettings.SlopeUpwardsGravityModifier;
            }
            else if (slopeHit.point.y < _playerCommon.GroundHitPoint.y) {
                _playerCommon.ExternalGravityMultiplier = _playerAdvancedSettings.SlopeDownwardsGravityModifier;
            }
        }
        else if (_playerCommon.GroundContactNormal.y < 0.9f) {
            // On steep ground with a matching slope ahead: above squared speed 20 (about 4.5 m/s)
            // going downhill scales the speed, and below 20 the slow-speed gravity modifier
            // applies. At exactly 20 nothing changes.
            if (_playerRigidbody.velocity.sqrMagnitude > 20 && slopeHit.point.y < _playerCommon.GroundHitPoint.y) {
                finalSpeed *= _playerAdvancedSettings.SlopeDownwardsSpeedModifier;
            }
            else if (_playerRigidbody.velocity.sqrMagnitude < 20) {
                _playerCommon.ExternalGravityMultiplier = _playerAdvancedSettings.SlopeSlowSpeedGravityModifier;
            }
        }

        return finalSpeed;
    }

    protected virtual void ApplyHorizontalDrag() {
        var velocity = Vector3.ProjectOnPlane(_playerRigidbody.velocity, _playerCommon.GroundContactNormal);

        if (velocity.sqrMagnitude > 0f) {
            float horizontalDragValue;

            if (!_anyMovementInput) {
                horizontalDragValue = _playerCommon.IsGrounded ? _playerMovementSettings.NoInputGroundDrag : _playerMovementSettings.NoInputAirDrag;
            }
            else {
                horizontalDragValue = _playerMovementSettings.UseCustomOnInputDrag
                    ? _playerCommon.IsGrounded ? _playerMovementSettings.OnInputHorizontalDragGrounded : _playerMovementSettings.OnInputHorizontalDragAirborne
                    : CalculateHorizontalDrag();
            }

            // Drag grows with the square of speed. At 5 m/s and coefficient 1 the opposing
            // acceleration is 25 m/s², while at 1 m/s it is only 1.
            var drag = velocity.sqrMagnitude * horizontalDragValue;
            var dragForce = -velocity.normalized * drag;

            _playerRigidbody.AddForce(dragForce, ForceMode.Acceleration);
        }
    }

    protected virtual float CalculateHorizontalDrag() {
        // These are the on-input coefficients used when no custom values are set: 1.5 airborne and
        // 1 grounded.
        if (!_playerCommon.IsGrounded) return 1.5f;

        return 1f;
    }

    protected virtual float CalculateAcceleration() {
        // Current speed as a fraction of the target, clamped to 0..1, picks a point on the
        // grounded or airborne curve that scales the base acceleration. At or above target speed
        // the curve is read at 1.
        float y = _playerRigidbody.velocity.magnitude / _currentTargetSpeed;

        y = Mathf.Clamp01(y);

        if (_playerCommon.IsGrounded) {
            return _playerMovementSettings.AccelerationGrounded * _playerMovementSettings.AccelerationModifierGrounded.Evaluate(y);
        }

        return _playerMovementSettings.AccelerationAirborne * _playerMovementSettings.AccelerationModifierAirborne.Evaluate(y);
    }

    protected virtual void ApplyMovement() {
        if (!_anyMovementInput) return;

        var desiredMove = GetDesiredMove();

        var playerPosition = _playerCommon.PlayerBodyTransform.position;
        var fwdVector = playerPosition - Vector3.up;
        var dirVector = _playerCommon.PlayerBodyTransform.forward * _movementInput.y + _playerCommon.PlayerBodyTransform.right * _movementInput.x;
        Debug.DrawRay(fwdVector, dirVector, Color.red);
        
        _playerCommon.AccelerateInDirection(desiredMove);
    }

    protected virtual Vector3 GetDesiredMove() {
        var desiredMove = StereoFix.Hands.CarryForward(_playerBodyTransform) * _movementInput.y + _playerBodyTransform.right * _movementInput.x;
        // Projecting onto the ground plane keeps the move along slopes. The unit direction is then
        // scaled by target speed squared, so a target of 8 gives magnitude 64, and a zero vector
        // stays zero.
        desiredMove = Vector3.ProjectOnPlane(desiredMove, _playerCommon.GroundContactNormal).normalized;
        desiredMove *= (_currentTargetSpeed * _currentTargetSpeed);

        desiredMove = ManipulateDesiredMove(desiredMove);

        _playerCommon.DesiredMove = desiredMove;
        return desiredMove;
    }

    protected virtual Vector3 ManipulateDesiredMove(Vector3 newDesiredMove) {
        // By default, do nothing
        return newDesiredMove;
    }

    protected virtual void CheckIfShouldRotateVelocityWithPlayer() {
        if (_playerCommon.IsGrounded) {
            // Grounded and airborne each have a setting that decides when momentum turns with the
            // body: Always, only with no input (squared magnitude below epsilon), or only with
            // input. The input used here is the value read in the last FixedUpdate.
            if (_playerMovementSettings.RotateVelocityWithPlayerGrounded == Player_Settings_Movement.RotateVelocity.Always ||
                (_playerMovementSettings.RotateVelocityWithPlayerGrounded == Player_Settings_Movement.RotateVelocity.NoInput && _movementInput.sqrMagnitude < float.Epsilon) ||
                (_playerMovementSettings.RotateVelocityWithPlayerGrounded == Player_Settings_Movement.RotateVelocity.OnInput && _movementInput.sqrMagnitude > 0)) {
                RotateVelocityWithPlayer();
            }
        }
        else { // Airborne
            if (_playerMovementSettings.RotateVelocityWithPlayerAirborne == Player_Settings_Movement.RotateVelocity.Always ||
                (_playerMovementSettings.RotateVelocityWithPlayerAirborne == Player_Settings_Movement.RotateVelocity.NoInput && _movementInput.sqrMagnitude < float.Epsilon) ||
                (_playerMovementSettings.RotateVelocityWithPlayerAirborne == Player_Settings_Movement.RotateVelocity.OnInput && _movementInput.sqrMagnitude > 0)) {
                RotateVelocityWithPlayer();
            }
        }
    }

    protected virtual void RotateVelocityWithPlayer() {
        // The yaw change is applied around the axis opposite gravity. For example, going from 350
        // to 10 degrees gives -340, which as a rotation equals turning 20 degrees.
        var q = Quaternion.AngleAxis(_playerBodyTransform.eulerAngles.y - _playerCommon.PreviousBodyAngle, -_playerCommon.GravityDirection);
        _playerRigidbody.velocity = (q * _playerRigidbody.velocity);
    }

    protected override void OnEnter() {
        // Seeds the stored angle so the first velocity rotation after entry measures only turning
        // made since entry.
        _playerCommon.PreviousBodyAngle = _playerBodyTransform.eulerAngles.y;
    }

    protected override void OnExit() {
        // Restores the gravity multiplier that AdjustToSlopes may have changed.
        _playerCommon.ExternalGravityMultiplier = 1;
    }

    #endregion
}
