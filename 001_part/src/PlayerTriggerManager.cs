/*
 * Marks its object as the player trigger by setting tag and layer in Awake, then enables its
 * collider in Start so it takes part in trigger contacts.
 */
using UnityEngine;

[RequireComponent(typeof(CapsuleCollider))]
public class PlayerTriggerManager : MonoBehaviour
{
    private void Awake()
    {
        gameObject.tag = LayerManager.PLAYER_TRIGGER_TAG;
        gameObject.layer = LayerMask.NameToLayer(LayerManager.PLAYER_TRIGGER_LAYER);
    }

    private void Start()
    {
        EnableTriggerCollider();
    }

    private void EnableTriggerCollider()
    {
        var col = GetComponent<Collider>();
        if (col != null)
        {
            col.enabled = true;
        }
    }
}
