/*
 * Reads one Rewired player's actions by name. Many results are passed through StereoFix.Hands
 * before being returned, so what callers see depends on those calls as well as on Rewired.
 * Hardware detection uses the last active controller: a joystick is classified by its hardware
 * GUID, and anything else reports keyboard. It also switches Rewired keyboard maps on and off by
 * layout.
 */
using UnityEngine;
using Rewired;

public class InputRewired : InputBase
{
    private Player _playerInput;

    /// <summary>
    /// The player is not null-checked, and every query dereferences it.
    /// </summary>
    public InputRewired(Player playerInput)
    {
        _playerInput = playerInput;
    }

    public override Vector2 GetMovementVector()
    {
        // Builds the vector from the raw, unsmoothed axes and then hands it to
        // StereoFix.Hands.Move.
        return StereoFix.Hands.Move(new Vector2(GetMoveHorizontal(), GetMoveVertical()));
    }

    public override float GetMoveHorizontal()
    {
        return _playerInput.GetAxisRaw(MOVE_HORIZONTAL);
    }

    public override float GetMoveVertical()
    {
        return _playerInput.GetAxisRaw(MOVE_VERTICAL);
    }

    public override Vector2 GetLookVector()
    {
        return StereoFix.Hands.Look(new Vector2(GetLookHorizontal(), GetLookVertical()));
    }

    public override float GetLookHorizontal()
    {
        return _playerInput.GetAxisRaw(LOOK_HORIZONTAL);
    }

    public override float GetLookVertical()
    {
        return _playerInput.GetAxisRaw(LOOK_VERTICAL);
    }

    public override bool GetMove()
    {
        // Returns true at once when either raw axis is nonzero. Otherwise the answer comes from
        // OrMove(false).
        if (GetMoveHorizontal() != 0f ||
           GetMoveVertical() != 0f)
            return true;

        return StereoFix.Hands.OrMove(false);
    }

    public override bool GetInteractDown()
    {
        // Each of these combines the Rewired button state with a StereoFix.Hands identifier
        // through Or.
        return StereoFix.Hands.Or(_playerInput.GetButtonDown(INTERACT), StereoFix.Hands.IdInteractDown);
    }

    public override bool GetInteractUp()
    {
        return StereoFix.Hands.Or(_playerInput.GetButtonUp(INTERACT), StereoFix.Hands.IdInteractUp);
    }

    public override bool GetInteract()
    {
        return StereoFix.Hands.Or(_playerInput.GetButton(INTERACT), StereoFix.Hands.IdInteract);
    }

    public override bool GetJumpDown()
    {
        return StereoFix.Hands.Or(_playerInput.GetButtonDown(JUMP), StereoFix.Hands.IdJumpDown);
    }

    /// <summary>
    /// Always false, whatever the Sprint action is bound to.
    /// </summary>
    public override bool GetSprint()
    {
        return false;
    }

    public override bool DebugModifier()
    {
        return _playerInput.GetButton(DEBUG_MODIFIER);
    }

    public override bool GetIncreaseResolution()
    {
        return _playerInput.GetButtonDown(IncreaseResolution);
    }

    public override bool GetDecreaseResolution()
    {
        return _playerInput.GetButtonDown(DecreaseResolution);
    }

    public override bool GetResetCheckpointDown()
    {
        return _playerInput.GetButtonDown(RESET_CHECKPOINT);
    }
    /// <summary>
    /// Always false, regardless of any binding.
    /// </summary>
    public override bool GetResetInitialLevelCheckpointDown()
    {
        return false;
    }

    public override bool GetDebugNoClipEnableDown()
    {
        return _playerInput.GetButtonDown(DEBUG_NO_CLIP_ENABLE);
    }

    public override bool GetDebugNoClipDisableDown()
    {
        return _playerInput.GetButtonDown(DEBUG_NO_CLIP_DISABLE);
    }

    public override float GetNoClipMoveDown()
    {
        return _playerInput.GetAxisRaw(NOCLIP_MOVE_DOWN);
    }

    public override float GetNoClipMoveUp()
    {
        return _playerInput.GetAxisRaw(NOCLIP_MOVE_UP);
    }

    public override float GetNoClipRotateZPositive()
    {
        return _playerInput.GetAxisRaw(NOCLIP_ROTATE_Z_POSITIVE);
    }

    public override float GetNoClipRotateZNegative()
    {
        return _playerInput.GetAxisRaw(NOCLIP_ROTATE_Z_NEGATIVE);
    }

    public override bool GetNoClipMoveFaster()
    {
        return _playerInput.GetButton(NOCLIP_MOVE_FASTER);
    }

    public override bool GetNoClipMoveSlower()
    {
        return _playerInput.GetButton(NOCLIP_MOVE_SLOWER);
    }

    public override bool GetMenuButtonDown()
    {
        return StereoFix.Hands.Or(_playerInput.GetButtonDown(MenuButton), StereoFix.Hands.IdMenuDown);
    }

    public override bool GetMenuButton()
    {
        return StereoFix.Hands.Or(_playerInput.GetButton(MenuButton), StereoFix.Hands.IdMenu);
    }

    public override bool GetMenuBackButton()
    {
        // Uses the press-frame state, unlike GetMenuButton, which reports the held state.
        return StereoFix.Hands.Or(_playerInput.GetButtonDown(MenuBackButton), StereoFix.Hands.IdBack);
    }

    public override bool GetAnyInput()
    {
        bool hasInput = false;

        // Checks any Rewired button, then movement and look vectors after their StereoFix
        // processing. Unity's legacy Input.anyKeyDown catches keys that no Rewired map covers.
        if (_playerInput.GetAnyButton() ||
            GetMovementVector() != Vector2.zero ||
            GetLookVector() != Vector2.zero)
        {
            hasInput = true;

        }
        else if (Input.anyKeyDown)
        {
            hasInput = true;
        }

        return hasInput;
    }

    public override InputHardwareType GetCurrentHardwareType()
    {
        // GetLastActiveController is null before any device has been used, and that case takes the
        // keyboard path.
        Controller activeController = null;
        if (GetCurrentController() != null)
        {
            activeController = GetCurrentController();
        }
        else
        {
            // Every return passes the detected type and XboxOne as integers to
            // StereoFix.Hands.Hardware and casts its result back to the enum.
            return (InputHardwareType)StereoFix.Hands.Hardware((int)InputHardwareType.Keyboard, (int)InputHardwareType.XboxOne);
        }

        ControllerType activeType = activeController.type;

        switch (activeType)
        {
            case ControllerType.Keyboard:
                return (InputHardwareType)StereoFix.Hands.Hardware((int)InputHardwareType.Keyboard, (int)InputHardwareType.XboxOne);
            case ControllerType.Joystick:
                return (InputHardwareType)StereoFix.Hands.Hardware((int)GetCurrentJoystickType(activeController), (int)InputHardwareType.XboxOne);
        }

        // Reached for controller types other than keyboard and joystick, such as mouse or custom
        // controllers, which report keyboard.
        return (InputHardwareType)StereoFix.Hands.Hardware((int)InputHardwareType.Keyboard, (int)InputHardwareType.XboxOne);
    }

    public override bool IsCurrentControllerAJoystick()
    {
        // The null check short-circuits, so the result is false until a controller is active and
        // true only for a joystick.
        return StereoFix.Hands.Joystick(GetCurrentController() != null && GetCurrentController().type == ControllerType.Joystick);
    }

    Controller GetCurrentController()
    {
        return _playerInput.controllers.GetLastActiveController();
    }

    public override Player GetRewiredPlayer()
    {
        return _playerInput;
    }

    /// <summary>
    /// Maps the GUID text to a hardware type. Both Xbox GUIDs give XboxOne, PS3 gives Playstation3
    /// and PS4 gives Playstation4. Any joystick not listed returns Xbox360.
    /// </summary>
    InputHardwareType GetCurrentJoystickType(Controller activeController)
    {
        System.Guid activeGuid = activeController.hardwareTypeGuid;

        switch (activeGuid.ToString())
        {
            case XBOX360:
                return InputHardwareType.XboxOne;
            case XBOXONE:
                return InputHardwareType.XboxOne;
            case PS3:
                return InputHardwareType.Playstation3;
            case PS4:
                return InputHardwareType.Playstation4;
        }

        return InputHardwareType.Xbox360;
    }

    public override void DisableAllKeyboardMaps()
    {
        // Works on keyboard 0's maps only and disables every one of them.
        foreach (ControllerMap map in _playerInput.controllers.maps.GetMaps(ControllerType.Keyboard, 0))
        {
            map.enabled = false;
        }
    }

    public override void EnableKeyboardMap(int index)
    {
        foreach (ControllerMap map in _playerInput.controllers.maps.GetMaps(ControllerType.Keyboard, 0))
        {
            // Enables each map whose layout id equals index and leaves the others as they are. For
            // a single active layout, call DisableAllKeyboardMaps first. An index with no match
            // changes nothing.
            if (map.layoutId == index)
            {
                map.enabled = true;
            }
        }
    }
}
