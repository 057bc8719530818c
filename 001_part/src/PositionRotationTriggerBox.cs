/*
 * Derives a respawn pose and a carried-object drop point from this box's transform plus inspector
 * offsets, and draws both as editor gizmos.
 */
using UnityEngine;

/// <summary>
/// Client derived class to set player back to offset
/// </summary>

public class PositionRotationTriggerBox : TriggerZone_Base
{
    #region Components
    /// <summary>
    /// Given in the box's local axes: TransformDirection rotates it by the box's rotation (ignoring
    /// scale) before it is added to the world position.
    /// </summary>
    public Vector3 PlayerPositionOffset;

    [Range(0.0f, 360.0f)]
    public float PlayerRotationOffset;
    #endregion

    #region Accessors
    private const float CARRY_OBJECT_OFFSET = 1.0f;

    public Vector3 PlayerPosition
    {
        get
        {
            return transform.position + transform.TransformDirection(PlayerPositionOffset);
        }
    }

    public Vector3 CheckpointObjectPosition
    {
        get
        {
            // The point lies one unit ahead of the player along the box's forward turned by the
            // yaw offset; with offset 90 and box forward +Z, it sits one unit toward +X.
            return PlayerPosition + AngleAxis * transform.forward * CARRY_OBJECT_OFFSET;
        }
    }

    public Quaternion PlayerRotation
    {
        get
        {
            // The yaw is applied about world up after the box's own rotation, so a box facing +Z
            // with offset 90 yields a player facing +X.
            return AngleAxis * transform.rotation;
        }
    }

    private Quaternion AngleAxis
    {
        get
        {
            return Quaternion.AngleAxis(PlayerRotationOffset, Vector3.up);
        }
    }
    #endregion

    protected virtual void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawIcon(PlayerPosition, "checkpoint_logo.png", true);
        Gizmos.DrawIcon(CheckpointObjectPosition, "carryObject_icon.png", true);

        Gizmos.DrawLine(PlayerPosition, CheckpointObjectPosition);
    }
}
