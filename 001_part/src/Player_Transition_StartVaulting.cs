using UnityEngine;

/// <summary>
/// Starts vaulting only when a collision with the VaultEdge layer passes every check, in order.
/// </summary>
public class Player_Transition_StartVaulting : Player_Transition_Base
{
    protected float _lookUpDegreesNeeded;
    protected int _vaultEdgeLayer;
    protected Vector3 _wallNormal;
    protected Collision _collision;
    protected Vector3 _vaultEdgeTop;

    protected Vector3 _vaultEdgePoint;
    protected Transform _colliderTransform;

    // Constructor
    public Player_Transition_StartVaulting(Player_Common common) : base(common) { }

    public Transform Edge;

    /*** PROTECTED METHODS ***/

    protected override StateElementType GetStateElementType()
    {
        return StateElementType.Airborne;
    }

    protected override void OnEnter()
    {
        // NameToLayer returns -1 when the layer is not defined. In that case no collider matches.
        _vaultEdgeLayer = LayerMask.NameToLayer("VaultEdge");
    }

    protected override void ActivateTransition()
    {
        // The cached collision becomes the passed object for the Vaulting state.
        Player_Manager.Instance.SetState(typeof(Player_State_Vaulting), _collision);
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        HitWallEdge(collision);
    }

    private void HitWallEdge(Collision col)
    {
        // Wrong Layer? Not of interest then
        if (col.collider.gameObject.layer != _vaultEdgeLayer) {
            return;
        }

        // Dang. Better cache this stuff, otherwise the player state might change and then simply no longer work
        _collision = col;

        // Must run before the checks, because most of them read these fields.
        CalculateEdgeVariables();

        if (!AlignedLocalUpwards()) {
            return;
        }

        if (!EdgeInReach()) {
            return;
        }

        if (!FacingTheRightWay()) {
            return;
        }

        if (!MovingTowardsEdge()) {
            return;
        }

        if(!EdgeInLight()) {
            return;
        }

       ActivateTransition();
    }
    private void CalculateEdgeVariables() {
        // Only the first contact is used.
        _wallNormal = _collision.contacts[0].normal;

        _colliderTransform = _collision.collider.transform;

        // Where is the edge, specifically, where in 3D space?
        _vaultEdgeTop = _colliderTransform.position + (_colliderTransform.up * _colliderTransform.lossyScale.y / 2);

        // Calculate point of intersection
        float distance;
        // Vertical plane through the body, containing world up and the point one unit along the
        // camera's forward. The ray along the edge's right axis meets it where the view crosses
        // the edge. A parallel ray leaves distance at 0, which is the edge top.
        Plane plane = new Plane(_playerBodyTransform.position, _playerBodyTransform.position + Vector3.up, _playerCameraTransform.position + _playerCameraTransform.forward);
        plane.Raycast(new Ray(_vaultEdgeTop, _colliderTransform.right), out distance);

        _vaultEdgePoint = _vaultEdgeTop + (_colliderTransform.right * distance);
    }

    /*** CONDITIONS ***/

    private bool AlignedLocalUpwards()
    {
        // The edge's up axis must be within 1 degree of the player's up.
        return Vector3.Angle(_colliderTransform.up, _playerBodyTransform.up) < 1f;
    }

    private bool EdgeInReach()
    {
        // Can the player even reach that? If the edge is further up than the player can reach in itself, then vaulting will not activate.
        return _playerBodyTransform.position.y - _vaultEdgeTop.y >= -1f;
    }

    private bool FacingTheRightWay()
    {
        return FacingWall() && LookingSufficientlyUpwards();
    }

    private bool FacingWall()
    {
        // We want the angle between the body and the wall, so we project first on the plane and then compare.
        Vector3 xzPlane = Vector3.ProjectOnPlane(_collision.collider.transform.forward, _playerBodyTransform.up);

        return Vector3.Angle(_playerBodyTransform.forward, -xzPlane) < 30f;
    }

    private bool LookingSufficientlyUpwards()
    {
        Vector3 offset = _colliderTransform.up * (-0.3f);

        // Vector from the edge to the player camera
        Vector3 cameraOffsetToEdge = _vaultEdgePoint - _playerCameraTransform.position + offset;

        Debug.DrawRay(_vaultEdgePoint, _colliderTransform.forward, Color.magenta, 0.5f);

        // Positive number: We are above the edge; negative: We are below it.
        float sign = Vector3.Dot(-cameraOffsetToEdge, _playerCameraTransform.up);

        return sign > 0f;
    }

    private bool MovingTowardsEdge()
    {
        Vector3 edgeForward = _collision.collider.transform.forward;

        // if the player is moving towards the edge on a horizontal plane
        float sign = Vector3.Dot(_playerBodyTransform.position - _collision.contacts[0].point, edgeForward);

        return sign > 0f;
    }

    private bool EdgeInLight()
    {
        RaycastHit hit;
        LayerMask layerMask = Player_Common.GetCollisionLayerMask(_playerBodyTransform.gameObject.layer);
        // The sphere starts 0.3 above the edge point and travels 0.3 (0.5 minus the radius). With
        // radius 0.2 it reaches 0.2 below the edge point.
        Vector3 origin = _vaultEdgePoint + _colliderTransform.up * 0.3f;
        float radius = 0.2f;
        Vector3 direction = -_colliderTransform.up;
        float maxDistance = 0.5f;
        ShadowPoint point = new ShadowPoint();

        if (Physics.SphereCast(origin, radius, direction, out hit,
        maxDistance - radius, layerMask, QueryTriggerInteraction.Ignore)) {
            bool isInLight = !ShadowFinder.CheckIfGroundPointIsInShadow(hit, ref point);

            Color color = point.Status == ShadowPointStatus.HitNothing ? Color.red : Color.green;
            Debug.DrawRay(origin, hit.point - origin, color, 3f);

            return isInLight;
        } else {
            point.Status = ShadowPointStatus.HitNothing;
            Debug.DrawRay(origin, direction * maxDistance, Color.magenta, 3f);

            // A cast that hits nothing counts as not lit.
            return false;
        }

    }
}
