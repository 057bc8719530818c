using UnityEngine;

//Tells the footstep sounds which material the player walks on; 0 or less is no surface material.
public class Surface : MonoBehaviour
{
    public enum SurfaceType
    {
        None = 0,
        Concrete = 1,
        Metal = 2,
        Wood = 3,
        Glass = 4
    }

    public SurfaceType MySurface = SurfaceType.Concrete;
}
