using System;
using FMODUnity;
using Rewired;
using Steamworks;
using UnityEngine;
using UnityEngine.XR;

// Every test starts from a fresh engine: the objects of the last test get OnDisable/OnDestroy (so the game's
// static events let go of them), then the stand-ins' state is cleared.
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Clear();
    }

    public void Dispose()
    {
        Clear();
    }

    static void Clear()
    {
        foreach (var gameObject in Resources.FindObjectsOfTypeAll<GameObject>())
        {
            try { UnityEngine.Object.DestroyImmediate(gameObject); } catch (Exception) { }
        }
        EngineHost.Reset();
        Input.Reset();
        Physics.ResetState();
        ReInput.Reset();
        SteamClient.Reset();
        RuntimeManager.Reset();
        XRStandIn.Reset();
        UnityEngine.Rendering.RenderingStandIn.Reset();
    }
}
