// Stand-in for kode80 SSR (screen-space reflections camera effect) with the overload members the game added. Nothing is drawn; settings are kept.
using UnityEngine;

public class SSR : MonoBehaviour
{
    public int ssrDownsample = 2;
    public int iterations = 20;
    public float pixelStrideZCutoff = 100f;
    public float pixelStride = 1f;
    public int maxBlurRadius = 1;
    public float maxRayDistance = 10f;

    // Reflection brightness; the overload event raises it, ResetSSRBrightness puts it back.
    public float ssrBrightness = 1f;
    public float overloadBrightness = 4f;
    private float _authoredBrightness = -1f;

    public bool IsOverloadSSREnabled { get; private set; }

    private float Authored()
    {
        if (_authoredBrightness < 0f)
            _authoredBrightness = ssrBrightness;
        return _authoredBrightness;
    }

    public void EnableOverloadSSR()
    {
        Authored();
        IsOverloadSSREnabled = true;
        ssrBrightness = overloadBrightness;
    }

    public void DisableOverloadSSR()
    {
        if (IsOverloadSSREnabled)
            ssrBrightness = Authored();
        IsOverloadSSREnabled = false;
    }

    public void ResetSSRBrightness()
    {
        ssrBrightness = Authored();
    }
}
