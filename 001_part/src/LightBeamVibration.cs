using UnityEngine;

//Marks the object that the light beams look up for their controller vibration.
public class LightBeamVibration : MonoBehaviour
{
}
