/// <summary>
/// When triggered, writes Density to the assigned HxLight and skips if none is assigned.
/// </summary>
public class TA_SetHxDensity : TriggerAction
{
    public HxVolumetricLight HxLight;
    public float Density;

    public override float Trigger()
    {
        if (HxLight != null)
        {
            HxLight.Density = Density;
        }

        return 0;
    }
}
