/*
 * Moves its GameObject toward a destination transform, either at a set speed or so that it arrives
 * when a duration runs out. At the end it can fire a trigger, and it then removes itself. One of
 * the Set methods must be called before the first TriggerUpdate, which the base class drives from
 * Update.
 */
using UnityEngine;

public class IA_TranslateObj2Obj : InstantiatedActionInterface
{
    private Vector3 _rotation;

    private float _duration;

    private Transform _transform;
    private float _timeAlive;
    private float _speed;
    private Transform _destination;
    private float _lastUsedSpeed;
    private Vector3 _lastUsedDir;
    private bool _continuePastDuration;
    private bool _fixedSpeed;
    private bool _useSpeed;
    private bool _triggerOnCompletion;

    private TriggerAbstract triggerToTrigger;

    public void SetDestinationAndDuration(Transform destination, float duration,  bool fixedSpeed, bool continuePastDest = false )
    {   
        _useSpeed = false;
        _destination = destination;
        _duration = duration;
        _continuePastDuration = continuePastDest;
        _fixedSpeed = fixedSpeed;

        if(fixedSpeed)
        {
            // The speed is fixed once from the current gap and the time remaining, so 10 units
            // with 2 seconds left gives 5 units per second. This reads _transform, which is set in
            // Awake.
            _lastUsedSpeed = Vector3.Distance ( _transform.position, _destination.position );
            _lastUsedSpeed = _lastUsedSpeed / (_duration - _timeAlive);
        }
    }

    public void SetDestinationAndDuration(Transform destination, float duration, AnimationCurve anim, bool continuePastDest = false )
    {
        SetDestinationAndDuration(destination, duration, false, continuePastDest);
    }


    public void SetDestinationAndSpeed( Transform destination, float speed )
    {
        _destination = destination;
        _speed = speed;
        _useSpeed = true;
    }

    public void TriggerOnCompletion(TriggerAbstract trigger)
    {
        triggerToTrigger = trigger;
        _triggerOnCompletion = true;
    }

    public void EndTranslation()
    {
        if(_triggerOnCompletion && triggerToTrigger != null)
        {
           // Fires the stored trigger with true before the component removes itself.
           triggerToTrigger.Trigger(true);
        }

        Destroy(this);
    }

    void Awake()
    {
        _transform = transform;
        StartPosition = _transform.position;
    }

    void OnDisable()
    {
    }

    public override void TriggerUpdate()
    {
        if(_useSpeed)
        {
            _transform.position = Vector3.MoveTowards(_transform.position, _destination.position, _speed * Time.deltaTime);

            // Speed mode ignores the duration and ends once the object is within about 0.003 units
            // of the destination (a squared distance of 1e-5).
            if (Vector3.SqrMagnitude(_transform.position - _destination.position) <= 1e-05f)
                EndTranslation();

            return;
        }

        if (_timeAlive < _duration)
        {
            //Set the distance we need to travel 
            if (!_fixedSpeed)
            {
                if (_transform == null)
                    print("_transform is null");

                if (_destination == null)
                    print("_destination is null");

                // Recomputed every frame from the remaining gap and remaining time, so the object
                // still arrives on time if the destination moves.
                _lastUsedSpeed = Vector3.Distance(_transform.position, _destination.position);
                _lastUsedSpeed = _lastUsedSpeed / (_duration - _timeAlive);
            }

            // The last direction is kept so that continuing past the duration carries on along it
            // at the last speed.
            _lastUsedDir = (_destination.position - _transform.position).normalized;
            _transform.position = Vector3.MoveTowards(_transform.position, _destination.position, _lastUsedSpeed * Time.deltaTime);

            _timeAlive += Time.deltaTime;
        }
        else
        {
            if (_continuePastDuration)
            {
                _transform.position += _lastUsedDir * _lastUsedSpeed * Time.deltaTime;
                _timeAlive += Time.deltaTime;
            }
            else
                EndTranslation();
        }
    }
}
