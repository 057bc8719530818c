/*
 * Registers each enabled room zone in a shared static list and plays or stops its room-tone
 * emitter on request. Disabling a zone both removes it from the list and silences it.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

//A room whose room tone plays while the player is inside its collider.
public class AudioRoomZone : MonoBehaviour
{
    public static List<AudioRoomZone> AllAudioRoomZones = new List<AudioRoomZone>();

    public Collider MyCollider;
    public StudioEventEmitter RoomTone;

    private bool _audioIsOn;

    private void Awake()
    {
        if (MyCollider == null) { MyCollider = GetComponent<Collider>(); }
        if (RoomTone == null) { RoomTone = GetComponent<StudioEventEmitter>(); }
    }

    private void OnEnable()
    {
        AllAudioRoomZones.Add(this);
    }

    private void OnDisable()
    {
        AllAudioRoomZones.Remove(this);
        ToggleAudio(false);
    }

    public void ToggleAudio(bool on)
    {
        // Returning on an unchanged state keeps repeated calls from restarting the tone; with no
        // emitter, the flag is left as it was.
        if (on == _audioIsOn || RoomTone == null) { return; }
        _audioIsOn = on;
        if (on)
        {
            RoomTone.Play();
        }
        else
        {
            RoomTone.Stop();
        }
    }
}
