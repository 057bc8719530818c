using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class G9_G15_DeathCheckpointTests : GameTest
{
    // The connection hall's manager with its checkpoint around the player's start: its Start creates the
    // scene's SaveManager (no SaveManager baked into the scene) and saves once. A savable Index rides along.
    static Checkpoint Hall(out Index savedIndex, bool withLight = false)
    {
        // The respawn test expects x and z of 0 and a yaw of 90 from this pose, so moving or
        // turning the checkpoint changes those asserts.
        var cp = new GameObject("Checkpoint");
        cp.transform.position = new Vector3(0f, 1f, 0f);
        cp.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        // The 3 m box spans y from -0.5 to 2.5 around the start, so a player built at (0, 1, 0)
        // stands in it, while x = 10, 30 and 150 are outside.
        cp.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 3f);
        var checkpoint = cp.AddComponent<Checkpoint>();
        checkpoint.SpecificConditions = new List<SaveCondition_Base>();
        var hall = new GameObject("ConnectionHall").AddComponent<Loading_ConnectionHallManager>();
        hall.Checkpoint = checkpoint;
        hall._loadingState = Loading_ConnectionHallManager.ConnectionHallLoadingState.NotActive;
        var index = new GameObject("Index").AddComponent<Index>();
        // Saving with the checkpoint is what lets a respawn put the index back, from 5 to the
        // saved 2 in the G15 test.
        index.IndexShouldSaveWithCheckpoint = true;
        index.MaxIndex = 10;
        savedIndex = index;
        return checkpoint;
    }

    // Runs frames until the player is back in Standard after a respawn (or the frames run out).
    static List<System.Type> RunUntilRespawned(Player_Manager player, int maxFrames)
    {
        var states = new List<System.Type>();
        for (int i = 0; i < maxFrames; i++)
        {
            EngineHost.RunFrame();
            var type = player.CurrentState.GetType();
            // Only changes of state are recorded, so a run reads as a sequence such as
            // ShadowSinking, Respawn, Standard.
            if (states.Count == 0 || states[states.Count - 1] != type) states.Add(type);
            // Standard alone cannot end the loop, because the player is already in Standard before
            // dying; a Respawn must come first. If the frames run out, the list ends wherever it
            // got to, and callers check its last entry.
            if (type == typeof(Player_State_Standard) && states.Contains(typeof(Player_State_Respawn))) break;
        }
        return states;
    }

    [Fact]
    public void G15_StandingInACheckpointSavesAndARespawnRestoresThePlayerAndTheScene()
    {
        int saves = 0;
        // The handler lives in a static event, which GameTest puts back to its initial value
        // before the next test.
        SaveManager.OnSavingCheckpointSuccess += () => saves++;
        Checkpoint checkpoint = null;
        Index index = null;
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: _ => checkpoint = Hall(out index));
        Assert.NotNull(SaveManager.Instance);
        Assert.Equal(1, saves); // the hall's first save when it made the SaveManager
        // This is set before the grounded wait so that the value in the save is 2.
        index.SetIndex(2);
        // Half a second is 30 frames at 60 frames per second.
        EngineHost.RunFrames(30); // grounded for half a second in the checkpoint
        Assert.Equal(2, saves);
        Assert.Same(checkpoint, player.Common.SavablePlayer.LastCheckpoint);
        Assert.Equal(player.transform.position, player.Common.SavablePlayer.MySaveStateContainer.MySaveData.SavedPosition);

        // the checkpoint does not save again within its interval
        EngineHost.RunFrames(30);
        Assert.Equal(2, saves);

        index.SetIndex(5);
        player.transform.position = new Vector3(20f, 0.9f, 20f);
        player.transform.rotation = Quaternion.Euler(0f, 10f, 0f);
        player.Common.PlayerCameraTransform.localRotation = Quaternion.Euler(30f, 0f, 0f);
        // The changed pose is in place for a frame before the respawn, so the restore has
        // something to undo.
        EngineHost.RunFrame();
        player.SetState(typeof(Player_State_Respawn));
        var states = RunUntilRespawned(player, 20);

        Assert.Equal(typeof(Player_State_Standard), states[states.Count - 1]);
        Assert.Equal(2, index.Value);
        Assert.Equal(0f, player.transform.position.x, 2); // the checkpoint's fixed save pose
        Assert.Equal(0f, player.transform.position.z, 2);
        Assert.Equal(0.9f, player.transform.position.y, 2);
        Assert.Equal(90f, player.transform.eulerAngles.y, 1);
        // The camera pitch set above is cleared rather than saved.
        Assert.Equal(Quaternion.identity, player.Common.PlayerCameraTransform.localRotation);
    }

    [Fact]
    public void G15_NoSaveWhileTheConditionsFailAndTheFailureIsReported()
    {
        int saves = 0, failures = 0;
        SaveManager.OnSavingCheckpointSuccess += () => saves++;
        SaveCondition_Base.OnSavingCheckpointFailure += () => failures++;
        // Issue 22 item 14: the failure was only reported while checkpoints were logged (not by default).
        Index index = null;
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: _ => Hall(out index));
        // The hall's save during the build is not counted here.
        saves = 0;

        // in the air inside the checkpoint: not grounded
        player.SetState(typeof(Player_State_StopAndLook));
        // y = 2 is still inside the 3 m box, so only the grounding condition fails.
        player.transform.position = new Vector3(0f, 2f, 0f);
        // This is twice the 30 frames that were enough for a save in the G15 test.
        EngineHost.RunFrames(60);
        Assert.Equal(0, saves);
        Assert.True(failures > 0);
    }

    [Fact]
    public void G9_SinkingIntoADarkFloorKillsThePlayerWhoRespawnsAtTheSave()
    {
        int sinkingDone = 0;
        float cameraDepth = 0f;
        // 0.2 times the 3 s sink is 0.6 s, or 36 frames at 60 per second, well inside the
        // 120-frame budget. The static is put back for the next test.
        Player_State_ShadowSinking.ShadowSinkDurationMultiplier = 0.2f; // 0.6 s instead of 3
        Index index = null;
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: _ =>
        {
            Hall(out index);
            PlayerWorld.Lamp(new Vector3(0f, 3f, 0f), 5f); // lights the start only, not the dark corner at x = 30
        }, lit: false);
        Assert.IsType<Player_State_Standard>(player.CurrentState);
        var camera = player.Common.PlayerCameraTransform;
        float cameraHeight = camera.localPosition.y;

        player.transform.position = new Vector3(30f, 0.9f, 0f);
        // Two frames on the dark floor are enough to start the sink.
        EngineHost.RunFrames(2);
        Assert.IsType<Player_State_ShadowSinking>(player.CurrentState);
        var sink = (Player_Behavior_CameraSink)player.ActiveStateElements.Find(e => e is Player_Behavior_CameraSink);
        // The behaviour exists only once the sinking state is active, so the subscription comes
        // after the state check. The depth is read at the moment the sink ends.
        sink.DoneSinking += () => { sinkingDone++; cameraDepth = camera.localPosition.y; };

        var states = RunUntilRespawned(player, 120);

        // The exact list rules out any state in between, such as Airborne.
        Assert.Equal(new[] { typeof(Player_State_ShadowSinking), typeof(Player_State_Respawn), typeof(Player_State_Standard) }, states);
        Assert.True(sinkingDone > 0);
        Assert.Equal(-1.3f, cameraDepth, 2); // sunk all the way within the shortened sink
        Assert.Equal(0f, player.transform.position.x, 2);
        Assert.Equal(cameraHeight, camera.localPosition.y, 3);
        // The player is back on the lit start, so no new sink begins.
        EngineHost.RunFrames(10);
        Assert.IsType<Player_State_Standard>(player.CurrentState);
    }

    [Fact]
    public void G9_AKillzoneAndTheKillFloorBothRespawnThePlayer()
    {
        Index index = null;
        GameObject killzone = null;
        var player = PlayerWorld.Build(new Vector3(0f, 1f, 0f), extra: _ =>
        {
            Hall(out index);
            killzone = new GameObject("Killzone");
            killzone.transform.position = new Vector3(10f, 1f, 0f);
            killzone.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
            killzone.AddComponent<Killzone>();
        });
        // The tag comes from the Killzone component, not from this setup.
        Assert.Equal(LayerManager.KILLZONE_TAG, killzone.tag);

        // flying through it in no-clip is harmless
        DebugChanger.DEBUG_MODE = true;
        PlayerWorld.Press("Enable_NoClip_Debug");
        player.transform.position = new Vector3(10f, 0.9f, 0f);
        EngineHost.RunFrames(40);
        Assert.IsType<Player_State_NoClip>(player.CurrentState);
        // The player leaves the killzone while still in no-clip, so leaving no-clip cannot trigger
        // a death.
        player.transform.position = new Vector3(0f, 0.9f, 0f);
        EngineHost.RunFrame();
        PlayerWorld.Press("Disable_NoClip_Debug");
        EngineHost.RunFrame();
        Assert.IsType<Player_State_Standard>(player.CurrentState);

        player.transform.position = new Vector3(10f, 0.9f, 0f);
        var states = RunUntilRespawned(player, 60);
        Assert.Contains(typeof(Player_State_Respawn), states);
        Assert.Equal(0f, player.transform.position.x, 2);

        // off the floor's edge: falling below the lowest point of the level kills too
        player.transform.position = new Vector3(150f, 0.9f, 0f);
        states = RunUntilRespawned(player, 150);
        Assert.Contains(typeof(Player_State_Airborne), states);
        Assert.Contains(typeof(Player_State_Respawn), states);
        Assert.Equal(typeof(Player_State_Standard), states[states.Count - 1]);
        Assert.Equal(0f, player.transform.position.x, 2);
        Assert.Equal(0.9f, player.transform.position.y, 2);

        // Issue 24 item 27: with no screen fade to wait for, the kill floor left the player falling for ever.
        UnityEngine.Object.Destroy(player.Common.MenuManager.ScreenFade);
        player.transform.position = new Vector3(150f, 0.9f, 0f);
        states = RunUntilRespawned(player, 150);
        Assert.Equal(typeof(Player_State_Standard), states[states.Count - 1]);
        Assert.Equal(0f, player.transform.position.x, 2);
    }
}
