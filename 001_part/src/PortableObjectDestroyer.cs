/*
 * Adds nothing to its base, inheriting trigger collider setup and checkpoint tag and layer.
 */
using UnityEngine;

public class PortableObjectDestroyer : TriggerZone_Base
{
}
