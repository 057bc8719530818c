/*
 * Adds nothing; it is the base trigger with its inspector buttons.
 */
using FullInspector;
using UnityEngine;

public class LM_Toggle_InteractKey : LM_Toggle_Abstract
{
}
