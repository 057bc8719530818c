/*
 * Camera-look tuning in a single inspector category: inversion flags, a general sensitivity with
 * separate mouse and controller axes, a controller deadzone, vertical clamp limits, optional
 * smoothing and cursor locking.
 */
using UnityEngine;

public class Player_Settings_Look
{
    const string STANDARD_LOOK_CATEGORY = "Standard Look";

    #region Look Variables
    [FullInspector.InspectorCategory(STANDARD_LOOK_CATEGORY)]
    public bool InvertX;
    [FullInspector.InspectorCategory(STANDARD_LOOK_CATEGORY)]
    public bool InvertY;

    [FullInspector.InspectorCategory(STANDARD_LOOK_CATEGORY)]
    public float LookSensitivity = 1f;

    [FullInspector.InspectorCategory(STANDARD_LOOK_CATEGORY)]
    public float MouseXSensitivity = 2f, MouseYSensitivity = 2f;

    /// <summary>
    /// No initializer, so the deadzone starts at 0 until it is set in the inspector.
    /// </summary>
    [FullInspector.InspectorCategory(STANDARD_LOOK_CATEGORY)]
    public float ControllerDeadzone;
    [FullInspector.InspectorCategory(STANDARD_LOOK_CATEGORY)]
    public float ControllerXSensitivity = 2f, ControllerYSensitivity = 2f;

    [FullInspector.InspectorCategory(STANDARD_LOOK_CATEGORY)]
    public bool clampVerticalRotation = true;
    /// <summary>
    /// The defaults of -90 and 90 give a symmetric range 180 wide, and MinimumX has to stay below
    /// MaximumX for the range to be meaningful.
    /// </summary>
    [FullInspector.InspectorCategory(STANDARD_LOOK_CATEGORY)]
    public float MinimumX = -90F;
    [FullInspector.InspectorCategory(STANDARD_LOOK_CATEGORY)]
    public float MaximumX = 90F;

    [FullInspector.InspectorCategory(STANDARD_LOOK_CATEGORY)]
    public bool smooth;
    [FullInspector.InspectorCategory(STANDARD_LOOK_CATEGORY)]
    public float smoothTime = 5f;

    [FullInspector.InspectorCategory(STANDARD_LOOK_CATEGORY)]
    public bool lockCursor = true;
    #endregion

}
