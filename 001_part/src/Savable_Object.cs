/*
 * Stores and restores an object's pose for checkpoints. Save first classifies the object as free,
 * carried or parented, then writes world or local position and rotation into SaveData to match.
 * Reload destroys added action components, restores parent and position, snaps the object to the
 * ground, sets rotation, then fires the listed triggers. The classification lives in a field on
 * this component rather than in SaveData, so Reload interprets the data using whatever the latest
 * Save on this object decided.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Simple script to save and reload object
/// </summary>

public class Savable_Object : MonoBehaviour, ISavable
{
    #region Components

    /// <summary>
    /// Carried means parented while the portable object reports being carried; Childed means
    /// parented any other way; Free means no parent.
    /// </summary>
    private enum ChildStatus
    {
        Carried,
        Childed,
        Free
    }

    private PortableObject _portableObject;
    /// <summary>
    /// Starts as Free, so a Reload before any Save treats the saved position as a world position.
    /// </summary>
    private ChildStatus ChildStatusOnSave = ChildStatus.Free;
    private float _colliderHeight;

    /// <summary>
    /// Instantiated scripts that have to be called when reloading
    /// </summary>
    public List<TriggerAbstract> AdditionalTriggerActionsToCallWhenReloadingCheckpoint = new List<TriggerAbstract>(0);
    #endregion

    #region Built-in
    private void Start()
    {
        _portableObject = GetComponent<PortableObject>();
        // BoxCollider size.y or CapsuleCollider height, and 0 for any other or missing collider;
        // passed to the ground-snapping helper.
        _colliderHeight = GetColliderHeight();

        // String-based call, so renaming SnapToGround would break this delayed snap without a
        // compile error.
        Invoke("SnapToGround", 0.3f);
    }
    #endregion

    /// <summary>
    /// Check collider type and return height
    /// </summary>
    private float GetColliderHeight()
    {
        var col = GetComponent<Collider>();

        if(col != null)
        {
            if (col is BoxCollider)
            {
                return (col as BoxCollider).size.y;
            }
            if(col is CapsuleCollider)
            {
                return (col as CapsuleCollider).height;
            }
        }
        return 0f;
    }

    #region Save position & rotation when carried
    private bool IsObjectBeingCarried
    {
        get { return _portableObject != null && _portableObject.Carried; }
    }

    /// <summary>
    /// Determine correct position to save 
    /// </summary>
    private void CheckChildStatus()
    {

        // A carried object without a parent is classified Free, since the carried check only runs
        // for parented objects.
        if (transform.parent == null)
        {
            ChildStatusOnSave = ChildStatus.Free;
        }
        else
        {
            if (IsObjectBeingCarried)
            {
                ChildStatusOnSave = ChildStatus.Carried;
            }
            else
            {
                ChildStatusOnSave = ChildStatus.Childed;
            }
        }
    }

    private void SavePosition(SaveData save)
    {
        if (ChildStatusOnSave == ChildStatus.Free)
        {
            save.SavedPosition = transform.position;
        }
        else if (ChildStatusOnSave == ChildStatus.Carried)
        {
            // Clearing the saved parent makes Reload detach the object from its carrier; the
            // position comes from the checkpoint's fixed drop point when one is set.
            save.SavedParent = null;

            if (Player_Manager.Instance.Common.SavablePlayer.LastCheckpoint != null
                && Player_Manager.Instance.Common.SavablePlayer.LastCheckpoint.UseFixedSavePosition)
            {
                save.SavedPosition = Player_Manager.Instance.Common.SavablePlayer.LastCheckpoint.CheckpointObjectPosition;
            }
            else
            {
                save.SavedPosition = transform.position;
            }
        }
        else
        {
            // Local position paired with the parent, so Reload can re-parent and place it relative
            // to that parent.
            save.SavedPosition = transform.localPosition;
            save.SavedParent = transform.parent;
        }
    }

    private void SaveRotation(SaveData save)
    {
        if (ChildStatusOnSave == ChildStatus.Carried)
        {
            if (Player_Manager.Instance.Common.SavablePlayer.LastCheckpoint != null
                && Player_Manager.Instance.Common.SavablePlayer.LastCheckpoint.UseFixedSavePosition)
            {
                save.SavedRotation = Player_Manager.Instance.Common.SavablePlayer.LastCheckpoint.PlayerRotation;
            }
            else
            {
                save.SavedRotation = transform.rotation;
            }
        }
        else
        {
            // For Free objects there is no parent, so local rotation equals world rotation.
            save.SavedRotation = transform.localRotation;
        }
    }

    private void ReloadPosition(SaveData save)
    {
        // Free and Carried both reload as world positions after detaching from any parent.
        if (ChildStatusOnSave != ChildStatus.Childed)
        {
            transform.parent = null;
            transform.position = save.SavedPosition;
        }
        else
        {
            // If the saved parent is gone, the object keeps its current parent and position and
            // only an error is logged.
            if (save.SavedParent != null)
            {
                transform.parent = save.SavedParent;
                transform.localPosition = save.SavedPosition;
            }
            else
            {
                Debug.LogError("Trying to reload " + name + ", but saved parent is null! Not good! Panic! Tell someone!", this.gameObject);
            }
        }
    }

    private void SnapToGround()
    {
        // Objects without a PortableObject, or riding a moving object, are never snapped.
        if (_portableObject != null && _portableObject.MyMovingObject == null)
        {
            transform.position = StaticHelperClass.MakeObjectStandOnGround(transform, _colliderHeight, Vector3.down);
        }
    }
    #endregion

    /// <summary>
    /// Call all instantiated actions that need to trigger when reloading the checkpoint
    /// </summary>
    private void CallAdditionalTriggers()
    {
        if (AdditionalTriggerActionsToCallWhenReloadingCheckpoint.Count > 0)
        {
            for (int i = 0; i < AdditionalTriggerActionsToCallWhenReloadingCheckpoint.Count; i++)
            {
                // Null entries are logged and skipped so one missing trigger doesn't stop the
                // rest.
                if (AdditionalTriggerActionsToCallWhenReloadingCheckpoint[i] != null)
                {
                    AdditionalTriggerActionsToCallWhenReloadingCheckpoint[i].Trigger(false);
                }
                else
                {
                    Debug.Log("Nullreference when trying to call additional Trigger at index [" + i + "] on " + gameObject.name + " when reloading.", this.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Cancel all instantiated scripts attached to gameobject
    /// </summary>
    private void CancelAllInstantiatedActions()
    {
        InstantiatedActionInterface[] instantiatedScripts = gameObject.GetComponents<InstantiatedActionInterface>();

        for (int i = instantiatedScripts.Length - 1; i >= 0; i--)
        {
            // Destroy takes effect at frame end, so these components still exist for the rest of
            // Reload.
            Destroy(instantiatedScripts[i]);
        }
    }

    #region ISavable interface
    /// <summary>
    /// ISavable - Save position and rotation, save parent if appropriate
    /// </summary>
    public void Save(SaveData save)
    {
        // Must run first, since both save steps branch on the status it sets.
        CheckChildStatus();
        
        SavePosition(save);
        SaveRotation(save);
    }

    /// <summary>
    /// ISavable - Reload position and rotation, set parent if appropriate
    /// </summary>
    public void Reload(SaveData save)
    {
        CancelAllInstantiatedActions();

        ReloadPosition(save);
        SnapToGround();
        // Set after ReloadPosition so the local rotation is interpreted against the restored
        // parent, or against world space when the parent was cleared.
        transform.localRotation = save.SavedRotation;

        CallAdditionalTriggers();
    }
    #endregion
}
