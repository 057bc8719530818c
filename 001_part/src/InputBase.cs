/*
 * Defines the input queries that gameplay code calls, independent of the backend. The readonly
 * strings are action names that subclasses pass to Rewired. The virtual base methods give
 * defaults: keyboard hardware, no joystick, no Rewired player, and keyboard-map changes that do
 * nothing. InputRewired reads real devices, and InputNull returns neutral values.
 */
using UnityEngine;

public abstract class InputBase
{
    // XBOX controllers
    protected const string XBOX360 = "d74a350e-fe8b-4e9e-bbcd-efff16d34115";
    protected const string XBOXONE = "19002688-7406-4f4a-8340-8d25335406c8";
    // PlayStation controllers
    protected const string PS3 = "71dfe6c8-9e81-428f-a58e-c7e664b7fbed";
    protected const string PS4 = "cd9718bf-a87a-44bc-8716-60a0def28a9f";

    /// <summary>
    /// Each string must exactly match an action name defined in the Rewired input configuration, or
    /// the lookups read nothing.
    /// </summary>
    protected readonly string MOVE_HORIZONTAL = "MoveHorizontal";
    protected readonly string MOVE_VERTICAL = "MoveVertical";
    protected readonly string LOOK_HORIZONTAL = "LookHorizontal";
    protected readonly string LOOK_VERTICAL = "LookVertical";

    protected readonly string INTERACT = "Interact";

    protected readonly string JUMP = "Jump";
    protected readonly string SPRINT = "Sprint";
    protected readonly string DEBUG_MODIFIER = "DebugModifier";

    protected readonly string IncreaseResolution = "IncreaseResolution";
    protected readonly string DecreaseResolution = "DecreaseResolution";

    protected readonly string DEBUG_NO_CLIP_ENABLE = "Enable_NoClip_Debug";
    protected readonly string DEBUG_NO_CLIP_DISABLE = "Disable_NoClip_Debug";
    protected readonly string NOCLIP_MOVE_UP = "NoClip_MoveUp";
    protected readonly string NOCLIP_MOVE_DOWN = "NoClip_MoveDown";
    protected readonly string NOCLIP_ROTATE_Z_POSITIVE = "NoClip_RotateZPositive";
    protected readonly string NOCLIP_ROTATE_Z_NEGATIVE = "NoClip_RotateZNegative";
    protected readonly string NOCLIP_MOVE_FASTER = "NoClip_MoveFaster";
    protected readonly string NOCLIP_MOVE_SLOWER = "NoClip_MoveSlower";

    protected readonly string RESET_CHECKPOINT = "ResetCheckpoint";
    protected readonly string RELOAD_INITIAL_LEVEL_CHECKPOINT = "ResetInitialLevelCheckpoint";

    protected readonly string MenuButton = "MenuButton";
    protected readonly string MenuBackButton = "MenuBackButton";

    protected float _timeSinceLastInput;

    /// <summary>
    /// Vector and axis queries return continuous values, while each bool query reports one button
    /// state.
    /// </summary>
    public abstract Vector2 GetMovementVector();
    public abstract float GetMoveHorizontal();
    public abstract float GetMoveVertical();
    public abstract Vector2 GetLookVector();
    public abstract float GetLookHorizontal();
    public abstract float GetLookVertical();
    public abstract bool GetMove();
    /// <summary>
    /// Down is true on the press frame, Up on the release frame, and the plain form while the
    /// button is held.
    /// </summary>
    public abstract bool GetInteractDown();
    public abstract bool GetInteractUp();
    public abstract bool GetInteract();
    public abstract bool GetJumpDown();
    public abstract bool GetSprint();
    public abstract bool GetAnyInput();

    public abstract bool DebugModifier();
    public abstract bool GetIncreaseResolution();
    public abstract bool GetDecreaseResolution();

    public abstract bool GetResetCheckpointDown();
	public abstract bool GetResetInitialLevelCheckpointDown();
	public abstract bool GetDebugNoClipEnableDown();
    public abstract bool GetDebugNoClipDisableDown();
    /// <summary>
    /// No-clip movement and rotation come back as axis floats, while the faster and slower
    /// modifiers are plain held-button bools.
    /// </summary>
    public abstract float GetNoClipMoveDown();
    public abstract float GetNoClipRotateZPositive();
    public abstract float GetNoClipRotateZNegative();
    public abstract float GetNoClipMoveUp();
    public abstract bool GetNoClipMoveFaster();
    public abstract bool GetNoClipMoveSlower();

    public abstract bool GetMenuButtonDown();
    public abstract bool GetMenuButton();
    public abstract bool GetMenuBackButton();

    // BASE METHODS
    public virtual InputHardwareType GetCurrentHardwareType()
    {
        return InputHardwareType.Keyboard;
    }

    public virtual bool IsCurrentControllerAJoystick()
    {
        return false;
    }

    /// <summary>
    /// Null unless a subclass overrides it, so callers must check before using the Rewired player.
    /// </summary>
    public virtual Rewired.Player GetRewiredPlayer()
    {
        return null;
    }

    /// <summary>
    /// The map methods do nothing here, so calling them on a non-Rewired input has no effect.
    /// </summary>
    public virtual void DisableAllKeyboardMaps()
    {

    }

    public virtual void EnableKeyboardMap(int index)
    {

    }
}
