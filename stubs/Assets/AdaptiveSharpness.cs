// Stand-in for PDTAAFork.Scripts.AdaptiveSharpness (sharpening pass of the game's Playdead TAA fork): the camera component the game toggles. Nothing is drawn.
using UnityEngine;

namespace PDTAAFork.Scripts
{
    public class AdaptiveSharpness : MonoBehaviour
    {
    }
}
