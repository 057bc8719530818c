/*
 * Manages the gameplay crosshair and its interaction prompt as a scene singleton. Callers invoke
 * DisplayInteractionGUI each frame to raise a counter. Update turns that counter into animator
 * bools and then resets it, so the prompt shows only in frames where some caller reported.
 * HideGameGUI, which is also bound to trailer-mode changes, hides the crosshair image and pauses
 * that per-frame handling.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using FullInspector;

public class GameplayGUIManager : BaseBehavior
{
    private bool _showInteractionButton = true;
   
    public static GameplayGUIManager Instance;
    public Animator CrosshairInteractAnimator;
    public Image CrosshairImage;
    private const string IdleDot = "IdleState";
    private const string HighlightDot = "HighlightState";
    private const string InteractDot = "InteractState";

    /// <summary>
    /// Counts calls to DisplayInteractionGUI since the last handled frame; zero means no prompt.
    /// </summary>
    private int _interactionClientsAmount = 0;

    private const string INTERACT = "Interact";
    private const string KEYBOARD_SPRITEFOLDER = "Keyboard";
    private const string XBOX360_SPRITEFOLDER = "Xbox360";
    private const string XBOXONE_SPRITEFOLDER = "XboxOne";
    private const string PS3_SPRITEFOLDER = "PS3";
    private const string PS4_SPRITEFOLDER = "PS4";
    private const string GAMEPAD_SPRITEFOLDER = "GamePad";

    void Start()
    {
        // Instance is assigned in Start, so a script that reads GameplayGUIManager.Instance during
        // its own Awake can find it still null.
        CreateInstance();
        HideGameGUI(false);
    }

    void OnEnable()
    {
        BuildManager.OnTrailerModeChanged += HideGameGUI;
    }

    void OnDisable()
    {
        BuildManager.OnTrailerModeChanged -= HideGameGUI;
    }

    public void HideGameGUI(bool shouldHide)
    {
        if (CrosshairImage != null)
        {
            CrosshairImage.enabled = !shouldHide;
        }

        // While hidden, Update skips the handling, so the counter is not reset and the animator
        // keeps its last bools until the GUI is shown again.
        _showInteractionButton = !shouldHide;
    }


    void Update()
    {
        StereoFix.Hands.HudCrosshair(this, CrosshairImage, CrosshairInteractAnimator);
        if (_showInteractionButton)
        {
            HandleInteractionGUIActivation();
        }
    }

    public void DisplayInteractionGUI()
    {
        StereoFix.Hands.Highlight();
        _interactionClientsAmount++;
    }

    private void HandleInteractionGUIActivation()
    {
        bool show = false;

        // Any count above zero gives the same result; three calls in one frame still just show the
        // prompt.
        if (_interactionClientsAmount > 0)
        {
            show = true;
        }
        else
        {
            show = false;
        }

        SetInputGUI(show);
        // The reset happens every handled frame, so a DisplayInteractionGUI call made after this
        // Update in the same frame counts toward the next frame.
        _interactionClientsAmount = 0;
    }

    private void SetInputGUI(bool show)
    {
        // The idle and interact bools are always set opposite to each other.
        CrosshairInteractAnimator.SetBool(IdleDot, !show);
        CrosshairInteractAnimator.SetBool(InteractDot, show);
    }

    private bool IsGamePad()
    {
        // Any hardware type other than Keyboard counts as a gamepad.
        return Player_Manager.Instance.Common.PlayerInput.GetCurrentHardwareType() != InputHardwareType.Keyboard;
    }

    private string GetCurrentHardwareSpriteFolderName()
    {
        // Hardware types not listed here, Keyboard included, fall back to the keyboard sprite
        // folder.
        switch (Player_Manager.Instance.Common.PlayerInput.GetCurrentHardwareType())
        {
            case InputHardwareType.Xbox360:
                return XBOX360_SPRITEFOLDER;
            case InputHardwareType.XboxOne:
                return XBOXONE_SPRITEFOLDER;
            case InputHardwareType.Playstation3:
                return PS3_SPRITEFOLDER;
            case InputHardwareType.Playstation4:
                return PS4_SPRITEFOLDER;
            default:
                return KEYBOARD_SPRITEFOLDER;
        }
    }

    private void CreateInstance()
    {
        // A second instance destroys its whole GameObject and keeps the first one, so other
        // components on that object are destroyed with it.
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
    }
}
