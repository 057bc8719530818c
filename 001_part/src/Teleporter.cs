/*
 * Moves a player collider from this teleporter to a paired exit, optionally reorienting the player
 * and its velocity. OnTriggerStay on the entry checks that the collider is close enough, then
 * calls the exit's ReceiveTeleportedPlayer with the entry transform. Each side spawns the exit
 * particle at its own position. Both teleporters disarm on use, and any collider leaving a trigger
 * rearms it, so a player arriving inside the exit's volume is not sent straight back.
 */
using UnityEngine;
using FullInspector;

public class Teleporter : BaseBehavior
{
    public enum TeleporterSettings
    {
        JustTeleport,
        Flip180,
        AlignPlayerWithExit,
        RotateDifference,
        RotateDifferenceAnd180
    }

    public Teleporter ExitTeleporter;
    public float MaxDistance = 0.5f;
    [InspectorTooltip("When exiting, player view and velocity is rotated to match the forward direction of the teleporter.")]
    public GameObject ExitParticle;
    public TeleporterSettings ExitSettings;

    Quaternion _oneEightyDegrees;
    Quaternion _finalRotation;
    bool _useDifference;
    bool _flip180;
    bool _canTrigger = true;

    protected override void Awake()
    {
        base.Awake();
        // Captured once around this teleporter's up axis. The RotateDifferenceAnd180 branch
        // overwrites it with a turn around world up, which later Flip180 exits then use.
        _oneEightyDegrees = Quaternion.AngleAxis(180, transform.up);
    }

    public void ReceiveTeleportedPlayer(Transform playerTransform, Transform entryTeleporterTransform)
    {
        _canTrigger = false;

        Debug.DrawRay(playerTransform.position - Vector3.right, playerTransform.forward, Color.blue, 10);
        Debug.DrawRay(playerTransform.position - Vector3.right, playerTransform.right, Color.red, 10);
        Debug.DrawRay(playerTransform.position - Vector3.right, playerTransform.up, Color.green, 10);
        playerTransform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        var particle = Instantiate(ExitParticle, transform.position, transform.rotation);
        particle.SetActive(true);

        // Rotation and velocity are kept as they were.
        if (ExitSettings == TeleporterSettings.JustTeleport)
        {
            return;
        }

        var player = Player_Manager.Instance.Common;
        var oldVelocity = Player_Manager.Instance.Common.PlayerRigidbody.velocity;

        if (ExitSettings == TeleporterSettings.Flip180)
        {
            player.PlayerRigidbody.velocity = _oneEightyDegrees*oldVelocity;
            player.AddCharacterLocalRotation(_oneEightyDegrees);
            player.SetCameraLocalRotation(Quaternion.Euler(Vector3.forward));
            player.PreviousBodyAngle = player.PlayerBodyTransform.eulerAngles.y; // the velocity is turned here, not again by the move behaviour
            return;
        }

        var difference = Quaternion.FromToRotation(entryTeleporterTransform.forward, transform.forward);

        if (ExitSettings == TeleporterSettings.RotateDifference)
        {
            // This is the player's rotation relative to the entry. Applying it after snapping to
            // the exit rotation keeps the same facing relative to the teleporter. Velocity is left
            // as is, and this branch returns before PreviousBodyAngle is refreshed.
            difference = Quaternion.Inverse(entryTeleporterTransform.rotation)*player.PlayerBodyTransform.rotation;
            playerTransform.rotation = transform.rotation;
            player.AddCharacterRotation(difference);
            player.SetCameraLocalRotation(Quaternion.Euler(Vector3.forward));
            return;
        }

        if (ExitSettings == TeleporterSettings.RotateDifferenceAnd180)
        {
            difference = Quaternion.Inverse(entryTeleporterTransform.rotation) * player.PlayerBodyTransform.rotation;
            _oneEightyDegrees = Quaternion.AngleAxis(180, Vector3.up);
            // Relative rotation plus a half turn about world up: a player facing the entry's
            // forward leaves facing the exit's backward. Velocity gets the same product in world
            // space, and this branch falls through to the angle update below.
            player.PlayerRigidbody.velocity = difference * _oneEightyDegrees * player.PlayerRigidbody.velocity;
            playerTransform.rotation = transform.rotation;
            player.AddCharacterRotation(difference * _oneEightyDegrees);
            player.SetCameraLocalRotation(Quaternion.Euler(Vector3.forward));
        }

        if (ExitSettings == TeleporterSettings.AlignPlayerWithExit)
        {
            // This is the turn from the player's current facing to the exit's forward. Applied to
            // the old velocity, it sends motion along the body's forward out along the exit's
            // forward.
            difference = Quaternion.FromToRotation(player.PlayerBodyTransform.forward, transform.forward);
            playerTransform.rotation = transform.rotation;
            player.PlayerRigidbody.velocity = difference*oldVelocity;
            player.SetCameraLocalRotation(Quaternion.Euler(Vector3.forward));
        }

        // Only the RotateDifferenceAnd180 and AlignPlayerWithExit branches reach this line.
        player.PreviousBodyAngle = player.PlayerBodyTransform.eulerAngles.y;
    }

    void Teleport(Transform playerTransform)
    {
        _canTrigger = false;
        
        Debug.DrawRay(transform.position, transform.forward, Color.blue, 10);
        Debug.DrawRay(transform.position, transform.right, Color.red, 10);
        Debug.DrawRay(transform.position, transform.up, Color.green, 10);

        ExitTeleporter.ReceiveTeleportedPlayer(playerTransform, transform);
        var particle = Instantiate(ExitParticle, transform.position, transform.rotation);
        particle.SetActive(true);
    }

    void OnTriggerStay(Collider otherCol)
    {
        if (!_canTrigger)
        {
            return;
        }

        Vector3 distance = otherCol.transform.position - transform.position;
        // Only the offset across the teleporter's plane counts. With up as world up and
        // MaxDistance 0.5, an offset of (0.3, 2, 0.4) projects to (0.3, 0, 0.4), of length 0.5,
        // and teleports despite the 2-unit height.
        distance = Vector3.ProjectOnPlane(distance, transform.up);
        if (distance.magnitude <= MaxDistance)
        {
            print("collider name:"+otherCol.name);
            print("collider -> transform name:" +otherCol.transform.name);

            Teleport(otherCol.transform);
        }
    }

    void OnTriggerExit(Collider otherCol)
    {
        // Any collider leaving rearms this teleporter, including colliders that were never
        // teleported.
        _canTrigger = true;
    }
}
