/*
 * Plays a list of FMOD events set in the inspector and addressed by index, each following its
 * playFrom transform or else this object. Instances are created on the first PlaySound or SetParam
 * and repositioned every frame while valid. They are released when the component is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;

public class SoundEventController : MonoBehaviour
{
	public List<SoundEventInstance> soundEventInstances;

	void Start ()
	{

	}

	void Update ()
	{
		for (int i = 0; i < soundEventInstances.Count; i++) {

			if (soundEventInstances [i].eventInstance.isValid ()) {
				soundEventInstances [i].eventInstance.set3DAttributes (RuntimeUtils.To3DAttributes (getPlayPosition (i)));
			}
			
		}
	}

	Vector3 getPlayPosition (int index)
	{
		if (soundEventInstances [index].playFrom != null) {
			return soundEventInstances [index].playFrom.position;
		} else {
			return transform.position;
		}
	}

	EventInstance InstantiateEvent (int index)
	{
		// The handle is stored back in the shared list entry, so later calls and Update find it.
		soundEventInstances [index].eventInstance = RuntimeManager.CreateInstance (soundEventInstances [index].eventName);
		soundEventInstances [index].eventInstance.set3DAttributes (RuntimeUtils.To3DAttributes (getPlayPosition (index)));

		return soundEventInstances [index].eventInstance;
	}

	public void PlayOneShot (string eventName)
	{
		RuntimeManager.PlayOneShot (eventName, transform.position);
	}

	public void PlaySound (int index)
	{
		if (!soundEventInstances [index].eventInstance.isValid ()) {
			InstantiateEvent (index);
		}
		// An existing valid instance is reused, and start restarts it.
		soundEventInstances [index].eventInstance.start ();
	}

	public void StopSound (int index)
	{
		if (soundEventInstances [index].eventInstance.isValid ()) {
			soundEventInstances [index].eventInstance.stop (STOP_MODE.ALLOWFADEOUT);
		}
	}

	/// <summary>
	/// Meant for animation events: intParameter picks the list index, stringParameter the FMOD
	/// parameter, and floatParameter its value. A missing instance is created but not started, and
	/// an unknown parameter name is ignored.
	/// </summary>
	public void SetParam (AnimationEvent animationEvents)
	{
		
		int index = animationEvents.intParameter;
		float value = animationEvents.floatParameter;
		string paramName = animationEvents.stringParameter;

		if (!soundEventInstances [index].eventInstance.isValid ()) {
			InstantiateEvent (index);
		}

		ParameterInstance myParameter;
		soundEventInstances [index].eventInstance.getParameter (paramName, out myParameter);

		if (myParameter.isValid ()) {
			myParameter.setValue (value);
		}
	}

	public void ReleaseAll ()
	{
		for (int i = 0; i < soundEventInstances.Count; i++) {
			if (soundEventInstances [i].eventInstance.isValid ()) {
				// Release lets FMOD destroy each instance when it stops. The handles stay in the
				// list.
				soundEventInstances [i].eventInstance.release ();
			}
		}
	}

	void OnDisable ()
	{
		ReleaseAll ();
	}

	public void StopAllEvents (string mixerBusName)
	{
		Bus bus = RuntimeManager.GetBus (mixerBusName);
		bus.stopAllEvents (STOP_MODE.IMMEDIATE);
	}

	public void LoadBank (string bankName)
	{
	}

	public void UnLoadBank (string bankName)
	{
	}

	public void TogglePause ()
	{
	}
}

[System.Serializable]
public class SoundEventInstance
{
	[EventRef] public string eventName;
	public EventInstance eventInstance;
	public Transform playFrom;
}
