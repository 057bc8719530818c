/*
 * Saves the player's current position and rotation into SaveData and restores them on reload. On
 * reload, the pose stored in the last checkpoint is used instead when that checkpoint asks for a
 * fixed pose.
 */
using UnityEngine;
using Rewired;

[RequireComponent(typeof(SaveCondition_Player))]
public class Savable_Player : MonoBehaviour, ISavable
{
    public Checkpoint LastCheckpoint { get; private set; }

    public SaveStateContainer MySaveStateContainer { get; private set; }

    private void OnEnable()
    {
        // SaveManager reads this container's MySaveData when it saves or reloads the player.
        MySaveStateContainer = GetComponent<SaveStateContainer>();
    }

    public void SetCurrentCheckpoint(Checkpoint checkpoint)
    {
        LastCheckpoint = checkpoint;
    }

    public void Save(SaveData save)
    {
        if (LastCheckpoint == null)
        {
            save.SavedPosition = transform.position;
            save.SavedRotation = transform.rotation;
        }
        else
        {
            save.SavedPosition = transform.position;
            save.SavedRotation = transform.rotation;
        }
    }

    public void Reload(SaveData save)
    {
        Vector3 position = save.SavedPosition;
        Quaternion rotation = save.SavedRotation;
        // The saved pose is replaced only when a checkpoint is set and its UseFixedSavePosition is
        // true.
        if (LastCheckpoint != null)
        {
            if (LastCheckpoint.UseFixedSavePosition)
            {
                position = LastCheckpoint.PlayerPosition;
                rotation = LastCheckpoint.PlayerRotation;
            }
        }

        // Detaching first means the teleported player does not keep moving with whatever it was
        // parented to.
        transform.parent = null; //Just in case we're really fucked up (happens at bosses)
        transform.position = position;
        // Rotation is applied to the character, the camera's local rotation and position are
        // reset, and only then is the player snapped to the ground.
        Player_Manager.Instance.Common.SetCharacterLocalRotation(rotation);
        Player_Manager.Instance.Common.SetCameraLocalRotation(Quaternion.Euler(Vector3.zero));
        Player_Manager.Instance.Common.PlayerCameraTransform.localPosition = Vector3.zero;
        Player_Manager.Instance.SnapPlayerToGround();

        Player_Manager.Instance.Common.ShadowDeathEffect.StopEffect();


    }
}
