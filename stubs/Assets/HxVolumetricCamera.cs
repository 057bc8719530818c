// Stand-in for HxVolumetricCamera (Hx Volumetric Lighting asset): the volumetric camera component, its resolution setting, the light registry and the game's IsLightCached. Nothing is drawn.
using System.Collections.Generic;
using CachedShadowMap.Runtime.MonoBehaviours;
using UnityEngine;

public class HxVolumetricCamera : MonoBehaviour
{
    public enum Resolution { Full, Half, Quarter }

    public Resolution resolution = Resolution.Half;

    public static List<HxVolumetricLight> AllVolumetricLight = new List<HxVolumetricLight>();

    // A light is cached when an enabled CachedShadowMapLight on it currently keeps its shadow map cached.
    public static bool IsLightCached(Light light)
    {
        if (light == null)
            return false;
        var cached = light.GetComponent<CachedShadowMapLight>();
        return cached != null && cached.IsCached;
    }
}
