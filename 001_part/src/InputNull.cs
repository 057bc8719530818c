/*
 * Implements every query with neutral results: zero vectors, zero floats and false. Most gameplay
 * queries also log an error on each call. The any-input, debug-modifier, resolution and no-clip
 * enable/disable queries return silently. Code holding this object therefore gets no movement or
 * presses but keeps running.
 */
using UnityEngine;

public class InputNull : InputBase
{
    public override Vector2 GetMovementVector()
    {
        // Logs on every call, so a query polled each frame writes one error per frame.
        LogError();

        return Vector2.zero;
    }

    public override float GetMoveHorizontal()
    {
        LogError();

        return 0f;
    }

    public override float GetMoveVertical()
    {
        LogError();

        return 0f;
    }

    public override Vector2 GetLookVector()
    {
        LogError();

        return Vector2.zero;
    }

    public override float GetLookHorizontal()
    {
        LogError();

        return 0f;
    }

    public override float GetLookVertical()
    {
        LogError();

        return 0f;
    }

    public override bool GetMove()
    {
        LogError();

        return false;
    }

    public override bool GetInteractDown()
    {
        LogError();

        return false;
    }

    public override bool GetInteractUp()
    {
        LogError();

        return false;
    }

    public override bool GetInteract()
    {
        LogError();

        return false;
    }

    public override bool GetJumpDown()
    {
        LogError();

        return false;
    }

    public override bool GetSprint()
    {
        LogError();

        return false;
    }

    /// <summary>
    /// This query and the next few return without logging.
    /// </summary>
    public override bool GetAnyInput()
    {
        return false;
    }

    public override bool DebugModifier()
    {
        return false;
    }

    public override bool GetIncreaseResolution()
    {
        return false;
    }

    public override bool GetDecreaseResolution()
    {
        return false;
    }

    public override bool GetResetCheckpointDown()
    {
        LogError();

        return false;
    }

	public override bool GetResetInitialLevelCheckpointDown()
	{
		LogError();

		return false;
	}

	public override bool GetDebugNoClipEnableDown()
    {
        return false;
    }

    public override bool GetDebugNoClipDisableDown()
    {
        return false;
    }

    public override float GetNoClipMoveDown()
    {
        LogError();

        return 0f;
    }

    public override float GetNoClipMoveUp()
    {
        LogError();

        return 0f;
    }

    public override float GetNoClipRotateZPositive()
    {
        LogError();

        return 0f;
    }
    public override float GetNoClipRotateZNegative()
    {
        LogError();

        return 0f;
    }

    public override bool GetNoClipMoveFaster()
    {
        LogError();

        return false;
    }

    public override bool GetNoClipMoveSlower()
    {
        LogError();

        return false;
    }

    public override bool GetMenuButtonDown()
    {
        LogError();

        return false;
    }

    public override bool GetMenuButton()
    {
        LogError();

        return false;
    }

    public override bool GetMenuBackButton()
    {
        LogError();

        return false;
    }

    /// <summary>
    /// Uses Unity's Debug.LogError directly instead of the CustomDebug channel that other classes
    /// use.
    /// </summary>
    void LogError()
    {
        Debug.LogError("Input is null. Fix it!");
    }
}
