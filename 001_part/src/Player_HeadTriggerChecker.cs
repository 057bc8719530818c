/*
 * Moves its own object onto a no-shadow layer at start, then calls the subscribed callback
 * whenever a collider on the default layer enters its trigger.
 */
using UnityEngine;

public class Player_HeadTriggerChecker : MonoBehaviour
{
    public delegate void TriggerEnter();
    public TriggerEnter TriggerEnterDelegate;

    void Start()
    {
        this.gameObject.layer = LayerMask.NameToLayer(LayerManager.DEFAULT_NOSHADOW_LAYER);
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer == (int)Layer.Default)
        {
            if (TriggerEnterDelegate != null)
                TriggerEnterDelegate();
        }
    }
}
