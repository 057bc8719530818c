/*
 * At the medium update interval, casts a ray 10 units down from this object against the player's
 * shadow-finder layer mask. The hit object's surface type is stored in the static SURFACE_INDEX.
 */
using UnityEngine;

public class SurfaceChecker : MonoBehaviour
{
    public static int SURFACE_INDEX;
    private float _raydistance = 10f;
    private CharacterAudio _characterAudio;
    private LayerMask _objectsToHitLayerMask;

    private RaycastHit _hit;
    Surface _surface;

    // Use this for initialization
    void Start()
    {
        _characterAudio = GetComponent<CharacterAudio>();
        if (_characterAudio == null) Debug.LogError("ERROR. Needs CharacterAudio!", this);
        _objectsToHitLayerMask = Player_Manager.Instance.Common.PlayerShadowFinder.ObjectsToHitLayerMask;
    }

    // Update is called once per frame
    void Update()
    {
        if (!StaticHelperClass.UpdateInterval(StaticHelperClass.UpdatePriority.B_Medium))
            return;

        // Reset first, so a miss or a hit without a Surface component leaves 0. Skipped frames
        // keep the last value.
        SURFACE_INDEX = 0;
        if (Physics.Raycast(transform.position, -Vector3.up, out _hit, _raydistance, _objectsToHitLayerMask))
        {
            _surface = _hit.transform.GetComponentInChildren<Surface>();
            if (_surface != null)
            {
                SURFACE_INDEX = (int)_surface.MySurface;
            }
        }
    }
}
