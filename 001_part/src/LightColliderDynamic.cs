/*
 * Marks the light dynamic before registration and, on every eighth frame, resizes its collider
 * once the range or spot angle has drifted more than 0.5 from the last sized values.
 */
using UnityEngine;

public class LightColliderDynamic : LightCollider
{
    protected override void OnEnable()
    {
        IsStatic = false;
        base.OnEnable();
    }

    private void Update()
    {
        if (!StaticHelperClass.UpdateInterval(StaticHelperClass.UpdatePriority.B_Medium)) return;

        if (Mathf.Abs(MyLight.range - StartRange) > 0.5f || Mathf.Abs(MyLight.spotAngle - StartSpotAngle) > 0.5f)
        {
            CalculateBoxCollider(MyLight.type);
            StartRange = MyLight.range;
            StartSpotAngle = MyLight.spotAngle;
        }
    }
}
