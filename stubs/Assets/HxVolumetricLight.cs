// Stand-in for HxVolumetricLight (Hx Volumetric Lighting asset): per-light volumetric settings, registered with HxVolumetricCamera while enabled. Nothing is drawn.
using UnityEngine;

public class HxVolumetricLight : MonoBehaviour
{
    public float Density = 0.2f;
    public bool Shadows = true;

    private Light _light;

    public Light LightSafe()
    {
        if (_light == null)
            _light = GetComponent<Light>();
        return _light;
    }

    private void OnEnable()
    {
        if (!HxVolumetricCamera.AllVolumetricLight.Contains(this))
            HxVolumetricCamera.AllVolumetricLight.Add(this);
    }

    private void OnDisable()
    {
        HxVolumetricCamera.AllVolumetricLight.Remove(this);
    }
}
