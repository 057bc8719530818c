using UnityEngine;

public class TestSoundTrigger : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		// Holding U plays the emitter on this object, and releasing U stops it.
		if (Input.GetKeyDown(KeyCode.U))
        {
            Debug.Log("down");
            GetComponent<FMODUnity.StudioEventEmitter>().Play();
        }
        if (Input.GetKeyUp(KeyCode.U))
        {
            Debug.Log("UP");
            GetComponent<FMODUnity.StudioEventEmitter>().Stop();
        }
	}
}
