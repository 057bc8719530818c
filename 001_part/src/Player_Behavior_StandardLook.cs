/*
 * Drives first-person looking. Each physics step turns the body by horizontal input and pitches
 * the camera by vertical input, with a rescaled joystick deadzone and optional pitch clamping.
 * Screen shake lives in static state shared by all instances. Each Update undoes last frame's
 * random offset, decays and prunes the registered settings, then applies a new offset from the
 * strongest one and stores its inverse for the next undo.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player_Behavior_StandardLook : Player_Behavior_Base {

    #region PROTECTED VARIABLES
    protected bool UseGravityRotation => false;
    private bool _isCursorLocked;

    #region STATIC VARIABLES
    /// <summary>
    /// Only StopScreenShake clears this flag. Settings pruned from the set leave it true, which is
    /// why ApplyScreenShake also checks the set's count.
    /// </summary>
    protected static bool _shake = false;
    protected static Quaternion _inverseScreenShakeRot = Quaternion.identity;
    protected static HashSet<CameraShakeSettings> _shakeSettings = new HashSet<CameraShakeSettings>();
    #endregion
    #endregion

    #region PRIVATE VARIABLES
    Vector2 _lookVector = Vector2.zero;
    #endregion

    #region OVERRIDE METHODS
    public Player_Behavior_StandardLook(Player_Common common) : base(common) { }

    protected override StateElementType GetStateElementType() {
        return StateElementType.Look;
    }

    protected override void OnFixedUpdate() {
        ApplyLookRotation();
    }

    protected override void OnUpdate() {
        ApplyScreenShake();
    }
    #endregion

    #region STATIC METHODS
    public static void StartScreenShake(CameraShakeSettings shakeSettings) {
        _shake = true;
        _shakeSettings.Add(shakeSettings);
    }

    /// <summary>
    /// Clears every registered setting, not just the one passed in, after removing the current
    /// offset.
    /// </summary>
    public static void StopScreenShake(CameraShakeSettings shakeSettings) {
        RecorrectCameraRotation();

        _shake = false;
        _shakeSettings.Clear();
    }

    /// <summary>
    /// First multiplies by the stored inverse to remove the last shake. It then keeps only the
    /// camera's pitch angle, discarding any yaw or roll left on it.
    /// </summary>
    private static void RecorrectCameraRotation() {
        Transform cameraTransform = Player_Manager.Instance.Common.PlayerCameraTransform;
        Player_Manager.Instance.Common.SetCameraLocalRotation(StereoFix.LookFix.GetLocalRotation(cameraTransform) * _inverseScreenShakeRot);
        Player_Manager.Instance.Common.SetCameraLocalRotation(
            Quaternion.Euler(StereoFix.LookFix.GetLocalRotation(cameraTransform).eulerAngles.x, 0, 0));
    }
    #endregion

    #region HELPER METHODS
    protected virtual void ApplyLookRotation() {
        if (!MenuManager.PlayerRotationReady) return;

        #region CAMERA METHOD
        Quaternion characterTargetRot = _playerBodyTransform.localRotation;
        Quaternion cameraTargetRot = StereoFix.LookFix.GetLocalRotation(_playerCameraTransform);
        _lookVector = _playerInput.GetLookVector();

        if (_playerInput.IsCurrentControllerAJoystick())
            _lookVector = ControllerDeadzoneCalibratedVector(_lookVector, _playerLookSettings.ControllerDeadzone);

        var xRot = CalculateXLook();
        var yRot = CalculateYLook();

        // Yaw goes on the body and pitch on the camera, so the body never tilts. Pitch is negated
        // because a positive rotation about the right axis tilts the view downward in Unity.
        characterTargetRot *= Quaternion.AngleAxis(xRot, Vector3.up);
        cameraTargetRot *= Quaternion.AngleAxis(-yRot, Vector3.right);

        if (_playerLookSettings.clampVerticalRotation) {
            cameraTargetRot = ClampRotationAroundXAxis(cameraTargetRot);
        }

        _playerCommon.SetCharacterLocalRotation(characterTargetRot);
        _playerCommon.SetCameraLocalRotation(cameraTargetRot);
        #endregion
    }

    private Vector2 ControllerDeadzoneCalibratedVector(Vector2 originalVector, float deadzone) {
        
        // Inputs inside the deadzone give zero, and the rest is rescaled to start from zero at the
        // edge. With deadzone 0.2 and magnitude 0.6, (0.6 - 0.2) / 0.8 = 0.5 in the same
        // direction.
        if (originalVector.magnitude < deadzone) return Vector2.zero;
        
        return originalVector.normalized * ((originalVector.magnitude - deadzone) / (1 - deadzone));
    }

    protected virtual void ApplyScreenShake() {
        if (!_shake || _shakeSettings.Count < 1) return;

        RecorrectCameraRotation();

        float deltaTime = Time.deltaTime;
        var highestShakeValue = 0.0f;

        foreach (CameraShakeSettings set in _shakeSettings) {
            // Settings with a target use a distance-based amount. The strongest value across all
            // sets decides this frame's shake.
            float shakeValue = set.ShakeAmount;
            if (set.TargetTransform != null) {
                shakeValue = set.ShakeBasedOnDistanceFromTarget(_playerCameraTransform);
            }

            if (shakeValue > highestShakeValue)
                highestShakeValue = shakeValue;

            if (set.Infinite) continue;

            // Finite shakes decay each frame. With Duration 0.5 and a 0.02 s frame, progress is
            // 0.96, so ShakeAmount drops 4% and Duration becomes 0.48. As Duration shrinks, later
            // frames decay faster.
            var progress = (1 - (deltaTime / set.Duration));

            set.ShakeAmount *= progress;
            set.Duration -= deltaTime;
        }

        // Finite sets go when their time runs out, and infinite ones when the camera is farther
        // than FadeRadius from their target. The value picked above still applies this frame.
        _shakeSettings.RemoveWhere(set => !set.Infinite && set.Duration <= 0);
        _shakeSettings.RemoveWhere(set => set.Infinite && Vector3.Distance(set.TargetPosition, _playerCameraTransform.position) > set.FadeRadius);

        float cameraShakeX = UnityEngine.Random.Range(-highestShakeValue, highestShakeValue);
        float cameraShakeY = UnityEngine.Random.Range(-highestShakeValue, highestShakeValue);
        Quaternion rot = Quaternion.Euler(cameraShakeX, cameraShakeY, 0);

        _playerCommon.SetCameraLocalRotation(StereoFix.LookFix.GetLocalRotation(_playerCameraTransform) * rot);
        _inverseScreenShakeRot = Quaternion.Inverse(rot);
    }

    /// <summary>
    /// Projects gravity onto the planes perpendicular to forward and to right. The signed angles
    /// between the body's down vector and those projections become the pitch (x) and roll (z) of
    /// the returned rotation.
    /// </summary>
    protected virtual Quaternion ApplyGravityRotation() {
        Vector3 forward = _playerBodyTransform.forward;
        Vector3 right = _playerBodyTransform.right;

        Vector3 forwardProjected = Vector3.ProjectOnPlane(_playerCommon.GravityDirection, forward);
        Vector3 horizontalProjected = Vector3.ProjectOnPlane(_playerCommon.GravityDirection, right);

        // z Value
        float angleForCharacter = Vector3.Angle(-_playerBodyTransform.up, forwardProjected) *
                                  _playerCommon.AngleDir(-_playerBodyTransform.up, forwardProjected, forward);

        // x Value
        Vector3 initialRotation = new Vector3(
            Vector3.Angle(-_playerBodyTransform.up, horizontalProjected) *
            _playerCommon.AngleDir(-_playerBodyTransform.up, horizontalProjected, right),
            0,
            angleForCharacter);

        return Quaternion.Euler(initialRotation);
    }

    /// <summary>
    /// Scales the input by the device's sensitivity, LookSensitivity and ExternalLookMultiplier,
    /// giving degrees per physics step. For example, input 0.5 with sensitivities 2 and 1 and
    /// multiplier 1 gives 1 degree.
    /// </summary>
    protected virtual float CalculateXLook() {
        float xInputValue = _lookVector.x;

        if (_playerLookSettings.InvertX)
            xInputValue *= -1;

        float xSens = _playerInput.IsCurrentControllerAJoystick() ? _playerLookSettings.ControllerXSensitivity : _playerLookSettings.MouseXSensitivity;

        return xInputValue * (xSens * (_playerLookSettings.LookSensitivity * _playerCommon.ExternalLookMultiplier));
    }

    protected virtual float CalculateYLook() {
        float yInputValue = _lookVector.y;

        if (_playerLookSettings.InvertY)
            yInputValue *= -1;

        float ySens = _playerInput.IsCurrentControllerAJoystick() ? _playerLookSettings.ControllerYSensitivity : _playerLookSettings.MouseYSensitivity;

        return yInputValue * (ySens * (_playerLookSettings.LookSensitivity * _playerCommon.ExternalLookMultiplier));
    }

    /// <summary>
    /// Makes sure the character doesn't look like it's flipping or making unnecessary rotational caculations
    /// </summary>
    protected virtual Quaternion ClampRotationAroundXAxis(Quaternion q) {
        // Dividing by w makes w equal 1, so for a rotation about x, q.x is tan(angle/2). The angle
        // is recovered with atan, clamped, and written back. For example, 100 degrees with
        // MaximumX 90 becomes q.x = tan(45°) = 1.
        q.x /= q.w;
        q.y /= q.w;
        q.z /= q.w;
        q.w = 1.0f;

        float angleX = 2.0f * Mathf.Rad2Deg * Mathf.Atan(q.x);

        angleX = Mathf.Clamp(angleX, _playerLookSettings.MinimumX, _playerLookSettings.MaximumX);

        q.x = Mathf.Tan(0.5f * Mathf.Deg2Rad * angleX);

        return q;
    }
    #endregion
}
