// Stand-in for ThreeEyedGames.DecaliciousRenderer (Decalicious deferred decals asset): the camera component the game toggles. Nothing is drawn.
using UnityEngine;

namespace ThreeEyedGames
{
    public class DecaliciousRenderer : MonoBehaviour
    {
    }
}
