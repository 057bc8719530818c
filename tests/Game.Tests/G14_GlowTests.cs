/*
 * Checks two glow paths. The player camera's GlowController is switched by the player's state and
 * by trailer mode. A portable crate's GlowObjectCmd draws into the camera's opaque command buffer
 * while the crate lies dropped, and stops when it is carried.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

public class G14_GlowTests : GameTest
{
    [Fact]
    public void G14_ThePlayersGlowIsOnInItsGlowStatesAndOffInTrailerMode()
    {
        var player = PlayerWorld.Build(new Vector3(0, 1, 0));
        var glow = player.Common.PlayerCamera.GetComponent<GlowController>();
        // The component found on the camera is the same instance that Common holds, not a second
        // copy.
        Assert.Same(glow, player.Common.GlowController);
        Assert.True(glow.enabled);

        player.SetState(typeof(Player_State_StopAndLook));
        Assert.False(glow.enabled);
        player.SetState(typeof(Player_State_Standard));
        Assert.True(glow.enabled);
        BuildManager.ToggleTrailerMode(true);
        Assert.False(glow.enabled);
    }

    [Fact]
    public void G14_ADroppedPortableGlowsAndACarriedOneDoesNot()
    {
        var player = PlayerWorld.Build(new Vector3(0, 1, 0));
        PortableObject crate = null;
        GlowObjectCmd glow = null;
        EngineHost.Build(() =>
        {
            var go = new GameObject("Crate");
            go.transform.parent = new GameObject("Interactables").transform;
            go.transform.position = new Vector3(0, 0.5f, 2);
            var box = go.AddComponent<BoxCollider>();
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            glow = go.AddComponent<GlowObjectCmd>();
            crate = go.AddComponent<PortableObject>();
            crate.Collider = box;
            crate.CarryAnchor = new GameObject("CarryAnchor").transform;
            crate.CarryAnchor.parent = go.transform;
        });
        // Single() throws unless exactly one buffer sits at this camera event. The buffer is kept
        // so that its Commands can be read after later frames.
        var buffer = player.Common.PlayerCamera.GetCommandBuffers(CameraEvent.BeforeImageEffectsOpaque).Single();
        EngineHost.RunFrame();

        crate.PickUp();
        crate.LetGo(Vector3.zero);
        // Fifteen frames after the drop, the crate's renderer is expected among the buffer's draw
        // commands.
        EngineHost.RunFrames(15);
        Assert.Contains("DrawRenderer Crate Hidden/GlowCmdShader sub 0 pass -1", buffer.Commands);
        crate.PickUp();
        EngineHost.RunFrames(20);

        // Twenty frames after it is picked up again, the crate's colour is black and the buffer
        // holds no DrawRenderer at all.
        Assert.Equal(Color.black, glow.CurrentColor);
        Assert.DoesNotContain(buffer.Commands, c => c.StartsWith("DrawRenderer"));
    }
}
