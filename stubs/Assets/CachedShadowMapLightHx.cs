// Stand-in for CachedShadowMap.Runtime.MonoBehaviours.CachedShadowMapLightHx (the game's cached shadow map for Hx volumetric lights): 4K/8K maps while screenshots are taken.
namespace CachedShadowMap.Runtime.MonoBehaviours
{
    public class CachedShadowMapLightHx : CachedShadowMapLight
    {
        public static bool USE_4K_FOR_SCREENSHOTS;
        public static bool USE_8K_FOR_SCREENSHOTS;

        public override void UpdateResolution()
        {
            ShadowMapResolution = USE_8K_FOR_SCREENSHOTS ? 8192 : USE_4K_FOR_SCREENSHOTS ? 4096 : Resolution;
        }
    }
}
