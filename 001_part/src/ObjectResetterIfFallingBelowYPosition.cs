using UnityEngine;

[DisallowMultipleComponent]
public class ObjectResetterIfFallingBelowYPosition : MonoBehaviour
{
    /// x/z ground Y position where all you care is about
    private readonly float _yPositionToFallUnder = -10;
    public string ColliderTagThatKillsMe = "Killzone";
    public bool ResetObject = true;

    Vector3 _lastLegalPosition;
    Quaternion _lastLegalRotation;
    Transform _transform, _playerTransform;
    Rigidbody _rigidbody;
    
	void Start ()
    {
        _transform = this.transform;
        _rigidbody = this.GetComponent<Rigidbody>();
        // The spawn pose is the reset target until SetLastLegalPosition is first called.
        SetLastLegalPosition(_transform.position, _transform.rotation);
    }

    void Update()
    {
        // Checks only on low priority ticks, so an object can sink somewhat past the limit before
        // it is reset.
        if (!StaticHelperClass.UpdateInterval(StaticHelperClass.UpdatePriority.C_Low))
            return;

        // Reaching the limit exactly also counts as falling under it.
        if (_transform.position.y <= _yPositionToFallUnder)
        {
            Debug.Log(string.Format("Resetting {0} because it felt below Y position {1}", gameObject.name, _yPositionToFallUnder), this);
            // With ResetObject off this only logs, and the object keeps falling. The trigger path
            // destroys it instead.
            if (ResetObject) 
                ResetMe();
        }
    }

    /// <summary>
    /// This gets invoked by the objects saving down under, so that they know where-back to reset themselves in case they fall below the Y position.
    /// </summary>
    public void SetLastLegalPosition(Vector3 pos, Quaternion rot)
    {
        _lastLegalPosition = pos;
        _lastLegalRotation = rot;
    }

    /// <summary>
    /// This method resets this object to its last saved position
    /// </summary>
    public void ResetMe()
    {
        _transform.position = _lastLegalPosition;
        _transform.rotation = _lastLegalRotation;

        // Clears momentum so the object doesn't keep falling from the restored pose.
        if (_rigidbody != null)
        {
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.angularVelocity = Vector3.zero;
        }
    }

    void OnTriggerEnter(Collider c)
    {
        if (ColliderTagThatKillsMe == "")
            return;

        if (c.CompareTag(ColliderTagThatKillsMe))
        {
            if (ResetObject)
                ResetMe();
            else
                Destroy(gameObject);
        }
    }
}
