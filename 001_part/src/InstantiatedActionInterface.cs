/*
 * Base for per-object action components: Unity's Update and FixedUpdate forward to virtual hooks
 * that subclasses override.
 */
using UnityEngine;

public class InstantiatedActionInterface : MonoBehaviour
{
    public Vector3 StartPosition { get; protected set; }

    private void Update()
    {
        TriggerUpdate();
    }

    private void FixedUpdate()
    {
        TriggerFixedUpdate();
    }

    public virtual void TriggerUpdate() {  }
    public virtual void TriggerFixedUpdate() {  }
}
