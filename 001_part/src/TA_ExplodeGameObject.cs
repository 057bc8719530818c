/*
 * Turns a set of objects into free physics bodies when the action fires. For each object it can
 * detach it from its parent, and it makes sure the object has a Rigidbody with gravity on,
 * kinematic off and no constraints. It can also detach child objects that carry their own
 * Rigidbodies and move the object to a named layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class TA_ExplodeGameObject : TriggerAction {
    public HashSet<GameObject> ObjectsToExplode = new HashSet<GameObject>();
    public bool SetParentToNull = true;
    public bool UnchildNestedRigidbodies = true;
    public bool ChangeLayer;
    [FullInspector.InspectorShowIf("ChangeLayer")]
    public string LayerName;

    private int _layer;
    private bool _canChangeLayer;

    public override float Trigger() {
        if (ChangeLayer) {
            _layer = LayerMask.NameToLayer(LayerName);
            // NameToLayer returns -1 for an unknown name, which leaves the layer unchanged. Once
            // _canChangeLayer is true, it is not cleared again.
            if (_layer > -1) {
                _canChangeLayer = true;
            }
        }
        foreach (GameObject objectToExplode in ObjectsToExplode) {
            // Set parent to null
            if (SetParentToNull) {
                objectToExplode.transform.parent = null;
            }
            
            // Add rigidbody - if not already there
            Rigidbody rigidbody = objectToExplode.GetComponent<Rigidbody>();
            if (rigidbody == null) {
                rigidbody = objectToExplode.AddComponent<Rigidbody>();
            }
            rigidbody.useGravity = true;
            rigidbody.isKinematic = false;
            rigidbody.constraints = RigidbodyConstraints.None;

            // Unparent nested rigidbodies
            if (UnchildNestedRigidbodies) {
                HashSet<Rigidbody> nestedRigidbodies = new HashSet<Rigidbody>(objectToExplode.GetComponentsInChildren<Rigidbody>());
                // GetComponentsInChildren also returns the object's own Rigidbody, which is
                // removed here so that only descendants are detached.
                nestedRigidbodies.Remove(rigidbody);
                foreach (Rigidbody nestedRigidbody in nestedRigidbodies) {
                    nestedRigidbody.transform.parent = null;
                }
            }

            // Change layer
            if (_canChangeLayer) {
                objectToExplode.layer = _layer;
            }

        }
        return 0;
    }
}
