/*
 * Keeps static registries of enabled lights and gives each light a trigger BoxCollider sized to
 * its reach. OnEnable adds the light to AllLights and to the static or dynamic list chosen by
 * IsStatic; OnDisable removes it from the same lists. Start runs after the first OnEnable, adds
 * the box, sizes it from the light type, and moves the object to the light-collider layer.
 */
using System.Collections.Generic;
using FullInspector;
using CachedShadowMap.Runtime.MonoBehaviours;
using UnityEngine;

[DisallowMultipleComponent]
public class LightCollider : BaseBehavior
{
    public static List<Light> AllLights = new List<Light>();
    public static List<Light> AllStaticLights = new List<Light>();
    public static List<Light> AllDynamicLights = new List<Light>();
    public bool IsStatic = true;

    protected Light MyLight;
    protected float StartRange;
    protected float StartSpotAngle;

    protected bool HasBeenActivatedInStart;

    [HideInInspector]
    public BoxCollider BoxCollider { get; private set; }

    private void Start()
    {        
        if (MyLight == null)
        {
            MyLight = GetComponent<Light>();
        }

        // Every Start adds a new BoxCollider. It is a trigger, so queries that use
        // QueryTriggerInteraction.Ignore pass through it.
        BoxCollider = gameObject.AddComponent<BoxCollider>();
        BoxCollider.isTrigger = true;

        // Baselines that LightColliderDynamic compares against to decide when to resize.
        StartRange = MyLight.range;
        StartSpotAngle = MyLight.spotAngle;
        CalculateBoxCollider(MyLight.type);

        gameObject.layer = LayerMask.NameToLayer(LayerManager.LIGHT_COLLIDER_LAYER);

        HasBeenActivatedInStart = true;
    }

    protected virtual void OnEnable()
    {
        if (MyLight == null)
        {
            MyLight = GetComponent<Light>();
        }

        AllLights.Add(MyLight);

        if (IsStatic)
        {
            AllStaticLights.Add(MyLight);
        }
        else
        {
            AllDynamicLights.Add(MyLight);
        }
    }

    private void CheckIfShadowCachingIsMissing()
    {
        // Logs an error for a static, shadow-casting light that has no CachedShadowMapLight
        // component.
        if (MyLight != null && MyLight.shadows != LightShadows.None && IsStatic && GetComponent<CachedShadowMapLight>() == null)
        {
            Debug.LogError("ERROR. " + gameObject.name + " should have a CachedShadowMap", this);
        }
    }

    private void OnDisable()
    {
        AllLights.Remove(MyLight);
        // IsStatic must match its value at OnEnable, or the light is removed from the wrong list.
        if (IsStatic)
        {
            AllStaticLights.Remove(MyLight);
        }
        else
        {
            AllDynamicLights.Remove(MyLight);
        }
    }

    protected void CalculateBoxCollider(LightType lightType)
    {
        CheckIfScaleIsNotOne();

        switch (lightType)
        {
            case LightType.Spot:
                // sin(a)/sin(90°-a) equals tan(a), so the width is 2·range·tan(half angle). A 90°
                // spot with range 10 gives a 20×20×10 box centred at z=5, reaching forward from
                // the light.
                float angle = (MyLight.spotAngle / 2) * Mathf.Deg2Rad;
                float opposite = MyLight.range;
                float ninetyDegree = (90 * Mathf.Deg2Rad);
                float adjacent = (opposite * Mathf.Sin(angle))
                                 / (Mathf.Sin(ninetyDegree - angle));
                adjacent *= 2;

                BoxCollider.size = new Vector3(adjacent, adjacent, MyLight.range);
                BoxCollider.center = new Vector3(0, 0, MyLight.range / 2);
                break;

            case LightType.Directional:
                // Directional lights log only in the editor and leave the box at its default size.
                if (Application.isEditor)
                    Debug.LogError(string.Format("ERROR! Cannot use Directional Lights! - {0}", gameObject.name), gameObject);
                break;

            case LightType.Point:
                // A cube whose edge is twice the range, centred on the light, encloses the light's
                // sphere.
                float pointLightSize = MyLight.range * 2;
                BoxCollider.size = new Vector3(pointLightSize, pointLightSize, pointLightSize);
                BoxCollider.center = Vector3.zero;
                break;

            case LightType.Area:
                Debug.LogError(string.Format("ERROR! Cannot use Area Lights! - {0}", gameObject.name), gameObject);
                break;
        }
    }

    protected void CheckIfScaleIsNotOne()
    {
        // Unparents, sets the local scale to one, then reparents; Unity keeps world scale when
        // reparenting, so the lossy scale stays at one and the box sizes above are in world units.
        if (transform.lossyScale != Vector3.one)
        {
            var parent = transform.parent;
            transform.parent = null; //un-parent the light for local stuff           
            transform.localScale = Vector3.one;
            transform.parent = parent; //re-parent the light
        }
    }
}
