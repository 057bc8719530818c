// Stand-in for CachedShadowMap.Runtime.MonoBehaviours.CachedShadowMapLight (the game's cached shadow map asset): a light whose shadow map is cached; registers with ShadowMapCacheSystem while enabled.
using CachedShadowMap.Runtime;
using UnityEngine;

namespace CachedShadowMap.Runtime.MonoBehaviours
{
    public class CachedShadowMapLight : MonoBehaviour
    {
        public int Resolution = 2048;
        public int ShadowMapResolution { get; protected set; }

        public bool IsCached
        {
            get
            {
                var system = ShadowMapCacheSystem.Instance;
                return enabled && system.CachingAllowed && !system.AllLightsDynamic;
            }
        }

        public virtual void UpdateResolution()
        {
            ShadowMapResolution = Resolution;
        }

        protected virtual void OnEnable()
        {
            UpdateResolution();
            ShadowMapCacheSystem.Instance.Register(this);
        }

        protected virtual void OnDisable()
        {
            ShadowMapCacheSystem.Instance.Unregister(this);
        }
    }
}
