/*
 * Gives one Rigidbody a single impulse when the action fires. The body is the player's, the
 * inspector field, or the body hit by this object's TriggerCollider.
 */
using UnityEngine;

public class TA_AddForce : TriggerAction {
    public bool UsePlayerRigidbody;
    public bool UseHitCollider;
    [FullInspector.InspectorHideIf("UseHitCollider")]
    [FullInspector.InspectorIndent]
    public Rigidbody Rigidbody;
    public float Force;
    public Vector3 ForceDirection;
    TriggerCollider _triggerCollider;

    void Start() {
        if (UsePlayerRigidbody) {
            Rigidbody = Player_Manager.Instance.Common.PlayerRigidbody;
        }
    }

    public override float Trigger() {
        if (UseHitCollider) {
            // The field is cleared first so that a missing TriggerCollider leaves no stale body to
            // push.
            Rigidbody = null;
            _triggerCollider = GetComponent<TriggerCollider>();
            if (_triggerCollider != null) {
                Collider collider = _triggerCollider.GetHitCollider;
                Rigidbody = collider.GetComponent<Rigidbody>();
            }
        }
        if (Rigidbody == null) {
            return 0;
        }
        Rigidbody.isKinematic = false;
        // Velocity is zeroed so the impulse is not added to existing motion. For example,
        // ForceDirection (0,1,0) with Force 5 on a 1 kg body gives exactly 5 m/s upward.
        Rigidbody.velocity = Vector3.zero;
        Rigidbody.AddForce(ForceDirection * Force, ForceMode.Impulse);
        return 0;
    }
}
