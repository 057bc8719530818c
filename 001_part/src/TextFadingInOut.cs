/*
 * Pulses text alpha between 0 and 1 by mapping a sine of time from -1..1 to 0..1; at speed 3 one
 * cycle takes about 2.1 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextFadingInOut : MonoBehaviour
{

    public Text TextToFade;

    public float TextFadingSpeed = 3f;
	void Update ()
    {
        PressAnyButtonFadeInOut();
    }

    void PressAnyButtonFadeInOut()
    {
        TextToFade.color = new Color(TextToFade.color.r, TextToFade.color.g, TextToFade.color.b, (Mathf.Sin(Time.time * TextFadingSpeed) + 1.0f) / 2.0f);
    }

}
