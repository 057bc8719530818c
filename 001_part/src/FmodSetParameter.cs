using FMODUnity;
using UnityEngine;

//Sets parameters on the event of the emitter beside it.
[RequireComponent(typeof(StudioEventEmitter))]
public class FmodSetParameter : MonoBehaviour
{
    private StudioEventEmitter _emitter;

    public void setParameterValue(string parameterName, float value)
    {
        if (_emitter == null) { _emitter = GetComponent<StudioEventEmitter>(); }
        _emitter.SetParameter(parameterName, value);
    }
}
