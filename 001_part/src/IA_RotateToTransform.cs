/*
 * On each TriggerUpdate, rotates its own transform toward a target's rotation at a fixed angular
 * speed. Once within 0.001 degrees, it optionally fires a trigger and then destroys itself. Until
 * SetRotation has supplied a target, updates do nothing.
 */
using UnityEngine;

public class IA_RotateToTransform : InstantiatedActionInterface
{
    private Transform _transform;
    private Transform _target;
    private float _degreesPerSecond;
    private bool _triggerOnCompletion;

    private TriggerAbstract triggerToTrigger;

    public void SetRotation(Transform target, float degreesPerSecond)
    {
        _target = target;
        _degreesPerSecond = degreesPerSecond;
    }

    public void TriggerOnCompletion(TriggerAbstract trigger)
    {
        triggerToTrigger = trigger;
        _triggerOnCompletion = true;
    }

    public void EndRotation()
    {
        if (_triggerOnCompletion && triggerToTrigger != null)
        {
            triggerToTrigger.Trigger(true);
        }

        Destroy(this);
    }

    void Awake()
    {
        _transform = transform;
        StartPosition = _transform.position;
    }

    public override void TriggerUpdate()
    {
        if (_target == null)
            return;

        // RotateTowards never overshoots: at 90 degrees per second and 0.02 s per frame, it turns
        // at most 1.8 degrees per step.
        _transform.rotation = Quaternion.RotateTowards(_transform.rotation, _target.rotation, _degreesPerSecond * Time.deltaTime);

        if (Quaternion.Angle(_transform.rotation, _target.rotation) <= 1e-03f)
            EndRotation();
    }
}
