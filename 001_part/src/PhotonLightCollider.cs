using UnityEngine;

public class PhotonLightCollider : MonoBehaviour
{
    public Light MyLight;

	void Start ()
    {
		
	}

    /// <summary>
    /// This returns intensity you removed from the light
    /// </summary>
    public float DecreaseLightIntensity(float amount)
    {
        // Once intensity is at or below zero the light is switched off and nothing is taken.
        if (MyLight.intensity <= 0)
        {
            MyLight.enabled = false;
            return 0; // if intensity already used up?
        }

        // Amount is added, so a decrease needs a negative value, e.g. -0.5 lowers intensity by 0.5
        // and returns 0.5.
        MyLight.intensity += amount;
        return Mathf.Abs(amount);
    }
}
