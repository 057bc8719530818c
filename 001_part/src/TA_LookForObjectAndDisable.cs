/*
 * Finds an active object of the selected type in the loaded scenes, logs it, and then either
 * destroys or deactivates it. The NA option searches for nothing.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class TA_LookForObjectAndDisable : TriggerAction {
    public ObjectTypeToLookFor ObjectToLookFor;
    public bool DestroyTheObject;

    [ReadOnly]
    public string UsageNote = "NOTE: This only finds ACTIVE objects!";

    public enum ObjectTypeToLookFor {
        Loading_ConnectionHallManager,
        NA
    }

    public override float Trigger() {
        GameObject foundObject = null;
        switch (ObjectToLookFor) {
            case ObjectTypeToLookFor.Loading_ConnectionHallManager:
                // FindObjectOfType skips inactive objects, as UsageNote states, and returns only
                // the first match.
                foundObject = FindObjectOfType<Loading_ConnectionHallManager>()?.gameObject;
                break;
        }
        if (foundObject != null) {
            Debug.Log("Found and disabled/destroyed" + foundObject, this);
            if (DestroyTheObject) {
                // Destroy is deferred until the end of the current frame.
                Object.Destroy(foundObject);
            }
            else {
                foundObject.SetActive(false);
            }
        }

        return 0;
    }
}
