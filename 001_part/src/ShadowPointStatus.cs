/// <summary>
/// The result of testing a point on the ground for shadow.
/// </summary>
public enum ShadowPointStatus
{
    HitNothing,
    InShadow,
    InStaticLight,
    InDynamicLight
}
