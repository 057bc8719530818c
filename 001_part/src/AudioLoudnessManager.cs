/*
 * An empty component that declares no fields or methods.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;

public class AudioLoudnessManager : MonoBehaviour
{

}
