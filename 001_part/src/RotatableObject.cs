using UnityEngine;

public class RotatableObject : MonoBehaviour
{

    public Transform _tranToRotateAround;
    private Quaternion _rotation;
    public Vector3 _rotAxis;
    private readonly float _speed = 50f;

    [HideInInspector]
    public Quaternion NewQuat;
    public Transform GrabPoint { get; set; }

    // Use this for initialization
    void Start ()
	{
	    // Created at the world origin. Parenting keeps that world position.
	    GrabPoint = new GameObject("GrabPoint").transform;
	    GrabPoint.parent = transform;
	}

    /// <summary>
    /// Turns 50 degrees per second, so it is meant to be called every frame. At 60 fps that is
    /// about 0.83 degrees per call.
    /// </summary>
    public void Rotate(bool forwards)
    {
        if (forwards)
        {
            _rotAxis = _tranToRotateAround.up;
        }
        else
        {
            _rotAxis = -_tranToRotateAround.up;
        }

        //Rotate the gameObject which forms the axis of rotation. This will make sure the chess board can't snap
        transform.RotateAround(_tranToRotateAround.position, _rotAxis, _speed * Time.deltaTime);

        //Rotate the actually board that is grabbed by the player
        _tranToRotateAround.Rotate(_rotAxis * _speed * Time.deltaTime);

    }

    public Quaternion CalculateRotation()
    {
        // Uses whichever axis the last Rotate call set.
        return Quaternion.Euler( _rotAxis * _speed * Time.deltaTime);
    }
}
