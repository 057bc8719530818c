// Stand-in for CachedShadowMap.Runtime.MonoBehaviours.ShadowMapCachingCamera (the game's cached shadow map asset): the camera component that refreshes cached maps; the game disables it. Nothing is drawn.
using UnityEngine;

namespace CachedShadowMap.Runtime.MonoBehaviours
{
    public class ShadowMapCachingCamera : MonoBehaviour
    {
    }
}
