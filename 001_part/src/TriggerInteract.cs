/*
 * Handles a trigger fired from outside that is blocked while the game is paused, and relays hover
 * enter and exit to two optional triggers. _hoverEnter pairs the hover calls: an enter reaches its
 * trigger only once until an exit follows, and an exit only after an enter.
 */
using FullInspector;
using UnityEngine;

/// <summary>
/// See description on TriggerAbstract.
/// </summary>
public class TriggerInteract : TriggerAbstract
{
    #region Variables (serialized)

    [InspectorHeader("Interact Settings:")]
    [InspectorDivider]
    public bool ShowLevelKeyGUI;
    [HideInInspector] public bool HasPlayed;
    public Collider TheCollider;

    public TriggerAbstract TriggerToCallOnHoverEnter;
    public TriggerAbstract TriggerToCallOnHoverExit;
    #endregion variables
    #region Variables (private)

    private bool _hoverEnter;

    #endregion variables

    /// <summary>
    /// Without an assigned or sibling collider the component disables itself.
    /// </summary>
    protected override void SecondAwake()
    {
        if (TheCollider == null)
        {
            TheCollider = GetComponent<Collider>();
            if (TheCollider == null)
            {
                enabled = false;
            }
        }
    }
    public override float Trigger(bool resetQueue = false)
    {
        // While paused the call returns 0 without reaching the base trigger logic.
        if (MenuManager.GameIsPaused)
        {
            return 0;
        }
        return base.Trigger(resetQueue);
    }

    public void HoverEnterTrigger()
    {
        if (_hoverEnter)
        {
            return;
        }
        if (TriggerToCallOnHoverEnter != null)
        {
            TriggerToCallOnHoverEnter.Trigger();
        }
        _hoverEnter = true;
    }

    public void HoverExitTrigger()
    {
        if (!_hoverEnter)
        {
            return;
        }
        if (TriggerToCallOnHoverExit != null)
        {
            TriggerToCallOnHoverExit.Trigger();
        }
        _hoverEnter = false;
    }
}
