/*
 * Fires the trigger on the update in which the configured key, T by default, is pressed down.
 */
using UnityEngine;

/// <summary>
/// See description on TriggerAbstract.
/// </summary>
public class TriggerInteractDebugKeyPress : TriggerAbstract
{
    public KeyCode InteractKeyCode = KeyCode.T;

    protected override void SecondUpdate()
    {
        if (Input.GetKeyDown(InteractKeyCode))
        {
            Trigger();
        }
    }
}
