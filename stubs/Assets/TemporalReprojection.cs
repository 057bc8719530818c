// Stand-in for PDTAAFork.Scripts.TemporalReprojection (the game's fork of Playdead's temporal anti-aliasing): the camera component the game toggles. Nothing is drawn.
using UnityEngine;

namespace PDTAAFork.Scripts
{
    public class TemporalReprojection : MonoBehaviour
    {
    }
}
