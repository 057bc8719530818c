using UnityEngine;

//Something that reacts to how loud a sound is, within its range.
public abstract class AudioLoudness : MonoBehaviour
{
    public float MinValue = 0f;
    public float MaxValue = 1f;

    public abstract void SetValue(float value);
}
