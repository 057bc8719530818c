/*
 * While the player stands inside this trigger, estimates how far they are between an inner and an
 * outer collider. The result is sent as the RoomAttenuation parameter to every StudioEventEmitter
 * on the same object. Both boundary points come from raycasts along the line from the player
 * toward the inner collider's centre.
 */
using FMODUnity;
using UnityEngine;

public class RoomToneAttenuation : MonoBehaviour
{
    Transform PlayerTransform;
    public Color Color = Color.white;
    public Color ColorOuter = Color.blue;
    public Color ColorInner = Color.red;
    public Collider InnerSquarecoll;
    public Collider OuterSquarecoll;
    public float ReverbAttenuation;
    public float DistanceMultiplier = 50f;

    public float GizmoSize = 1f;

    readonly float MAX_DISTANCE = 1000f;

    Vector3 _ori;

    RaycastHit _hit;
    Ray _ray;

    Vector3 _dir;

    Vector3 _p1;
    Vector3 _p2;
    Vector3 _p3;

    FMODUnity.StudioEventEmitter[] _roomEvents;

    void Start()
    {
        _roomEvents = GetComponents<StudioEventEmitter>();

        PlayerTransform = Player_Manager.Instance.Common.PlayerBodyTransform;
        if (PlayerTransform == null)
        {
            Debug.LogError("ERROR. RoomTone has no player transform!", this);
            gameObject.SetActive(false);
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (PlayerTransform == null)
        {
            return;
        }

        if (other.CompareTag(LayerManager.PLAYER_TAG))
        {
            Findpoints();

            // A miss on the inner collider leaves _p1 at zero and gives full attenuation of 1.
            if (_p1 != Vector3.zero)
            {
                ReverbAttenuation = FindAttenuation();
            }
            else
            {
                ReverbAttenuation = 1;
            }

            if (_roomEvents != null)
            {
                for (int i = 0; i < _roomEvents.Length; i++)
                {
                    // A value of 0 is never sent, so the parameter keeps its last value.
                    if (ReverbAttenuation > 0)
                    {
                        _roomEvents[i].SetParameter("RoomAttenuation", ReverbAttenuation);
                    }
                }

            }
        }
    }

    void Findpoints()
    {
        _dir = InnerSquarecoll.transform.position - PlayerTransform.position;

        _p1 = MyRayCaster(PlayerTransform.position, _dir, InnerSquarecoll);
        // Starts DistanceMultiplier times the player-to-centre vector behind the player and aims
        // back inward, hitting the outer collider on the player's side.
        _p2 = MyRayCaster(PlayerTransform.position + -_dir * DistanceMultiplier, _dir, OuterSquarecoll);
        _p3 = PlayerTransform.position;
    }

    Vector3 MyRayCaster(Vector3 ori, Vector3 dir, Collider tagetCollider)
    {
        Vector3 point = Vector3.zero;

        _ray = new Ray(ori, dir);
        if (tagetCollider.Raycast(_ray, out _hit, MAX_DISTANCE))
        {
            point = _hit.point;
        }

        return point;

    }

    /// <summary>
    /// Returns 1 minus the player's distance from the inner hit divided by the inner-to-outer span.
    /// Being 2 m from the inner boundary with a 10 m span gives 0.8. Results of 0 or below, or 1 or
    /// above, return 0.
    /// </summary>
    float FindAttenuation()
    {
        float attenuation = 0;

        Vector3 dist = _p2 - _p1;
        Vector3 distance = _p3 - _p1;

        float x2 = (1 - (distance.magnitude / dist.magnitude));

        if (x2 > 0 && x2 < 1) attenuation = x2;

        return attenuation;

    }

    void OnDrawGizmosSelected()
    {
       
    }
}
