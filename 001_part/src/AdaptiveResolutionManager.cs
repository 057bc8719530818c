using UnityEngine;

//The adaptive resolution object that the graphics debug menu turns on and off.
public class AdaptiveResolutionManager : MonoBehaviour
{
}
