using UnityEngine;

/// <summary>
/// Base class containing components needed by dervied classes (layer mask & tag, box collider)
/// </summary>
public class TriggerZone_Base : MonoBehaviour
{
    /// <summary>
    /// Collider component, not set in inspector
    /// </summary>
    public BoxCollider BoxCollider { get; protected set; }

    /// <summary>
    /// Derived classes that override Awake must call base.Awake, or the collider, tag and layer are
    /// never set.
    /// </summary>
    protected virtual void Awake()
    {
        SetupCollider();
        SetLayerAndTag();
    }

    /// <summary>
    /// Set collider up
    /// </summary>
    private void SetupCollider()
    {
        BoxCollider = GetComponent<BoxCollider>();

        // Without a BoxCollider the property stays null and no trigger is configured.
        if (BoxCollider != null)
        {
            BoxCollider.isTrigger = true;
        }
    }

    /// <summary>
    /// Set tag and layer
    /// </summary>
    protected virtual void SetLayerAndTag()
    {
        // Virtual so derived zones can use their own tag and layer.
        gameObject.tag = LayerManager.CHECKPOINT_TAG;
        gameObject.layer = LayerMask.NameToLayer(LayerManager.CHECKPOINT_LAYER);
    }
}
