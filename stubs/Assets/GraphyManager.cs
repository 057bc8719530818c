// Stand-in for Tayx.Graphy.GraphyManager (Graphy FPS/stats overlay asset): the overlay object the game shows, hides and deletes. Nothing is drawn.
using UnityEngine;

namespace Tayx.Graphy
{
    public class GraphyManager : MonoBehaviour
    {
    }
}
