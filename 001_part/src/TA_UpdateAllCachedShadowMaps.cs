/*
 * Asks the shadow map cache system to update the resolution of every cached shadow map, then logs
 * this under the optimization category.
 */
using CachedShadowMap.Runtime;
using UnityEngine;

public class TA_UpdateAllCachedShadowMaps : TriggerAction
{
    public override float Trigger()
    {
        ShadowMapCacheSystem.Instance.UpdateResolutionAll();
        #region Debug

        CustomDebug.Log("Updating all cached shadowmaps", DebugType.Optimization, this);

        #endregion debug
        return 0f;
    }
}
