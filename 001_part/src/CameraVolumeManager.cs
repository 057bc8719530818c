using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

//Turns off the post-processing volumes that camera zones switched on, leaving the camera's default volume.
public class CameraVolumeManager : MonoBehaviour
{
    public void DisableAllCameraVolumes()
    {
        foreach (PostProcessVolume volume in FindObjectsOfType<PostProcessVolume>())
        {
            if (volume != Player_Manager.Instance.Common.DefaultCameraPostProcessVolume)
            {
                volume.enabled = false;
            }
        }
    }
}
