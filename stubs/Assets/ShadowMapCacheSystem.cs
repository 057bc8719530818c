// Stand-in for CachedShadowMap.Runtime.ShadowMapCacheSystem (the game's cached shadow map system): the registry of cached lights, caching on/off around teleports, resolution updates. Nothing is drawn.
using System.Collections.Generic;
using CachedShadowMap.Runtime.MonoBehaviours;

namespace CachedShadowMap.Runtime
{
    public class ShadowMapCacheSystem
    {
        private static ShadowMapCacheSystem _instance;

        public static ShadowMapCacheSystem Instance => _instance ?? (_instance = new ShadowMapCacheSystem());

        public readonly List<CachedShadowMapLight> Lights = new List<CachedShadowMapLight>();
        public bool CachingAllowed = true;
        public bool AllLightsDynamic;
        public int ResolutionUpdates;

        // Releases the cached maps; the next Instance is a fresh system.
        public static void Dispose()
        {
            if (_instance != null)
                _instance.Lights.Clear();
            _instance = null;
        }

        public void Register(CachedShadowMapLight light)
        {
            if (!Lights.Contains(light))
                Lights.Add(light);
        }

        public void Unregister(CachedShadowMapLight light)
        {
            Lights.Remove(light);
        }

        public void UpdateResolutionAll()
        {
            ResolutionUpdates++;
            foreach (var light in Lights.ToArray())
                if (light != null)
                    light.UpdateResolution();
        }

        public void MakeAllLightsDynamic()
        {
            AllLightsDynamic = true;
        }

        public void DoNotCacheLights(string scene)
        {
            CachingAllowed = false;
        }

        public void AllowingCachingAgain(string scene)
        {
            CachingAllowed = true;
        }
    }
}
