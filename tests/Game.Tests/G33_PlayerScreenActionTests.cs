/*
 * Tests that fire the player-rig trigger actions and check what each one changes: movement
 * multiplier, parent, player state, shadow sinking, HUD crosshair, SSR with its overload and
 * brightness, screen and image fades, camera shake and pad rumble. Each test first calls Rig,
 * which builds the player through PlayerWorld and registers a new joystick as the pad's last
 * active controller, so rumble lands in PlayerWorld.Pad.VibrationCalls. Each action comes from the
 * Action helper, is set up in its callback and is fired with Trigger. Effects that take time are
 * advanced with EngineHost.RunFrames before the checks.
 */
using System;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// G33: the trigger actions that change the player, the screen, the HUD and the pad's rumble, on the host's player rig
// (PlayerWorld: GameScenes.BuildPlayerRig on a lit floor).
public class G33_PlayerScreenActionTests : GameTest
{
    /// <summary>
    /// Static and replaced by every Rig call, so Common and CameraYaw read the rig that the current
    /// test built.
    /// </summary>
    static Player_Manager _player;
    static Player_Common Common => _player.Common;

    // The rig, with a pad as the last used controller (rumble is only sent to a joystick).
    static void Rig(Vector3 position)
    {
        _player = PlayerWorld.Build(position);
        // A new Guid on each call keeps every joystick registered across tests distinct.
        var joystick = new Joystick(0, "Pad", "XInput Gamepad", Guid.NewGuid(), 10, 4);
        ReInput.controllers.AddJoystick(joystick);
        PlayerWorld.Pad.controllers.lastActiveController = joystick;
    }

    /// <summary>
    /// Unity reports localEulerAngles in the 0 to 360 range, so a yaw of 0 means no turn at all.
    /// </summary>
    static float CameraYaw => Common.PlayerCameraTransform.localEulerAngles.y;

    // Equal but for float rounding.
    static bool Near(float a, float b) => Math.Abs(a - b) < 1e-4f;

    [Fact]
    public void G33_PlayerScreenHudAndRumbleActionsChangeTheirState()
    {
        Rig(new Vector3(0f, 1f, 0f));
        // The rig is put under a platform so the unparent action has a parent to clear; passing
        // true to SetParent keeps its world position.
        var platform = new GameObject("Platform");
        _player.transform.SetParent(platform.transform, true);
        var speed = Action<TA_SetPlayerMovementSpeed>(a => a.SpeedMultiplier = 1.5f);
        var unparent = Action<TA_SetPlayerParentToNull>();
        var state = Action<TA_SetPlayerState>(a => a.StateToChangeTo = "Player_State_StopAndLook");
        var sinking = Action<TA_ToggleShadowSinking>(a => a.ShadowSinkingState = TA_ToggleGameObject.ActiveState.Deactivate);
        var hud = Action<TA_ToggleHud>(a => a.HideHud = true);
        var ssr = Action<TA_ToggleSSR>(a => a.SSR_State = TA_ToggleGameObject.ActiveState.Deactivate);
        var overload = Action<TA_ToggleOverloadSSR>(a => a.OverloadSSRState = TA_ToggleGameObject.ActiveState.Activate);
        var resetBrightness = Action<TA_ResetSSRBrightness>();
        var effects = Action<TA_ToggleCameraEffects>();
        var rumble = Action<TA_ControllerVibration>(a => { a.ImpulseStrength = 0.8f; a.ImpulseDuration = 0.4f; });
        // Taken before any trigger, so the reset action below can be checked against the value
        // that the triggers move.
        float brightness = Common.SSR.ssrBrightness;

        // All nine triggers fire in one frame with no RunFrames between them, so every check below
        // expects its effect to be applied by Trigger itself.
        speed.Trigger();
        unparent.Trigger();
        state.Trigger();
        sinking.Trigger();
        hud.Trigger();
        ssr.Trigger();
        overload.Trigger();
        effects.Trigger();
        rumble.Trigger();

        Assert.Equal(1.5f, Common.LevelSpecificMovementMultiplier);
        Assert.Null(_player.transform.parent);
        // Switching to StopAndLook is also expected to disable the Player_State_Standard
        // component, not only to change CurrentState.
        Assert.IsType<Player_State_StopAndLook>(_player.CurrentState);
        Assert.False(_player.GetComponent<Player_State_Standard>().enabled);
        // SHADOW_SINKING_DISABLED is a static flag, so it outlives this rig;
        // ResetAllPlayerSettings clears it, as the toggle test shows.
        Assert.True(ShadowFinder.SHADOW_SINKING_DISABLED);
        Assert.False(GameplayGUIManager.Instance.CrosshairImage.enabled);
        Assert.False(Common.SSR.enabled);
        Assert.True(Common.SSR.IsOverloadSSREnabled);
        Assert.NotEqual(brightness, Common.SSR.ssrBrightness);
        // The reset runs only after the inequality check, so it must bring back exactly the value
        // captured before the triggers.
        resetBrightness.Trigger();
        Assert.Equal(brightness, Common.SSR.ssrBrightness);
        // The game's camera-effects action is not written yet: it only says so.
        Assert.Contains(EngineHost.Log, l => l.Contains("Camera effects haven't been implemented yet!"));
        // Rumble is scaled by the saved VibrationStrength: with ImpulseStrength 0.8 and a strength
        // of 1, both motors expect level 0.8.
        float strength = Common.MenuManager.GameSaveManager.SettingsData.VibrationStrength;
        // Only motor 0 is checked for the configured 0.4 s duration; motor 1 is checked for its
        // level alone.
        Assert.Contains(PlayerWorld.Pad.VibrationCalls, c => c.Motor == 0 && Near(c.Level, 0.8f * strength) && c.Duration == 0.4f);
        Assert.Contains(PlayerWorld.Pad.VibrationCalls, c => c.Motor == 1 && Near(c.Level, 0.8f * strength));
    }

    // A trigger with an action that counts its calls in the returned Index.
    static TriggerCall Counter(GameObject go, out Index count)
    {
        // Counting and the TriggerCall go on the same object, and callers pass a new GameObject
        // each time, so every counter is independent.
        count = TriggerScene.Counting(go);
        return go.AddComponent<TriggerCall>();
    }

    [Fact]
    public void G33_FadeActionsFadeTheScreenAndAnImageAndCallTheirTriggers()
    {
        Rig(new Vector3(0f, 1f, 0f));
        // Both stay null until the Action callbacks run and fill them through Counter's out
        // parameter.
        Index fadeDone = null, imageDone = null;
        var fade = Action<TA_Fade>(a =>
        {
            // StandardFadeOut with CallTriggerOnCompletion should fire TriggerToCall once, when
            // the screen is fully dark; the checks below time that.
            a.ChooseWayToFade = TA_Fade.FadeSettings.StandardFadeOut;
            a.CallTriggerOnCompletion = true;
            a.TriggerToCall = Counter(new GameObject("FadeDone"), out fadeDone);
        });
        RawImage picture = null;
        var fadeImage = Action<TA_FadeUIImage>(a =>
        {
            // The RawImage needs an object with a RectTransform; it is made inside the callback so
            // the action holds it from setup on.
            picture = new GameObject("Picture", typeof(RectTransform)).AddComponent<RawImage>();
            a.ImageToFade = picture;
            a.FadeDuration = 0.5f;
            a.TriggerToCallFadingFinished = Counter(new GameObject("ImageDone"), out imageDone);
        });
        var screen = Common.MenuManager.ScreenFade;

        // Both fades start in the same frame; 30 frames outlast the 0.5 s image fade but not the
        // screen fade, whose alpha is then between 0.4 and 0.8.
        fade.Trigger();
        fadeImage.Trigger();
        EngineHost.RunFrames(30);

        Assert.True(screen.CurrentlyFading);
        Assert.InRange(screen.Image.color.a, 0.4f, 0.8f);
        Assert.False(GameplayGUIManager.Instance.CrosshairImage.enabled);
        Assert.Equal(0f, picture.color.a);
        Assert.Equal(1, imageDone.Value);
        Assert.False(fadeImage.enabled);
        // The screen fade's completion trigger has not fired yet, because the screen is still
        // fading.
        Assert.Equal(0, fadeDone.Value);
        // At 55 frames in all, the screen reads alpha 1, its trigger has fired once and the
        // crosshair is still hidden.
        EngineHost.RunFrames(25);
        Assert.False(screen.CurrentlyFading);
        Assert.Equal(1f, screen.Image.color.a);
        Assert.Equal(1, fadeDone.Value);
        Assert.False(GameplayGUIManager.Instance.CrosshairImage.enabled);
    }

    [Fact]
    public void G33_FadeOutThatFadesBackInShowsTheHudOnlyIfAsked()
    {
        Rig(new Vector3(0f, 1f, 0f));
        var fade = Action<TA_Fade>(a =>
        {
            a.ChooseWayToFade = TA_Fade.FadeSettings.StandardFadeOut;
            // Fading back in runs a second fade after the fade-out; ShowHudWhenFadeHasCompleted
            // decides whether the crosshair comes back at the end.
            a.StandardFadeInOnCompletion = true;
            a.ShowHudWhenFadeHasCompleted = false;
        });
        var screen = Common.MenuManager.ScreenFade;

        fade.Trigger();
        // 55 frames sit near the end of the fade-out (alpha 0.8 to 1); 50 more finish the fade
        // back in to alpha 0 with the HUD still hidden.
        EngineHost.RunFrames(55);

        Assert.True(screen.CurrentlyFading);
        Assert.InRange(screen.Image.color.a, 0.8f, 1f);
        Assert.False(GameplayGUIManager.Instance.CrosshairImage.enabled);
        EngineHost.RunFrames(50);
        Assert.False(screen.CurrentlyFading);
        Assert.Equal(0f, screen.Image.color.a);
        Assert.False(GameplayGUIManager.Instance.CrosshairImage.enabled);

        // The same action is reused with the flag flipped, and 55 frames after the trigger the
        // crosshair is expected to be back.
        fade.ShowHudWhenFadeHasCompleted = true;
        fade.Trigger();
        EngineHost.RunFrames(55);
        Assert.True(GameplayGUIManager.Instance.CrosshairImage.enabled);
    }

    [Fact]
    public void G33_CameraShakeShakesByItsIndexAndRumblesUntilStopped()
    {
        Rig(new Vector3(0f, 1f, 0f));
        Index amount = null;
        var shake = Action<TA_CameraShake>(a =>
        {
            // With UseIndexForShakeAmount set, the Index value 3 (of MaxIndex 10) is the shake
            // amount the rumble check below is built on.
            amount = a.gameObject.AddComponent<Index>();
            amount.MaxIndex = 10;
            amount.Value = 3;
            a.UseIndexForShakeAmount = true;
            a.ShakeIndexUsed = amount;
            a.Duration = 5f;
        });
        var stop = Action<TA_CameraShake>(a => a.MyShakeType = TA_CameraShake.ShakeType.StopShake);
        float strength = Common.MenuManager.GameSaveManager.SettingsData.VibrationStrength;

        shake.Trigger();
        EngineHost.RunFrames(3);

        Assert.NotEqual(0f, CameraYaw);
        // Worked numbers: the level is index 3 × 0.5 × VibrationStrength, so 1.5 at strength 1,
        // and the rumble lasts Duration × 1.3, so 6.5 s for the 5 s shake.
        Assert.Contains(PlayerWorld.Pad.VibrationCalls, c => c.Motor == 0 && Near(c.Level, 3f * 0.5f * strength) && Near(c.Duration, 5f * 1.3f));
        // The shake also starts the CameraShake_1 FMOD event exactly once.
        Assert.Contains(FMODUnity.RuntimeManager.Instances, i => i.Path == "event:/Character/CameraShake_1" && i.StartCount == 1);

        // StopShake is a second TA_CameraShake; two frames after it the yaw is back to 0 within
        // three decimals and the last vibration call reports motor -1.
        stop.Trigger();
        EngineHost.RunFrames(2);

        Assert.Equal(0f, CameraYaw, 3);
        Assert.Equal(-1, PlayerWorld.Pad.VibrationCalls.Last().Motor);
    }

    // Issues 22 and 24 items 17 and 30: each shake added its random offsets to the set amount and duration, so both drifted.
    [Fact]
    public void G33_CameraShakeOffsetsStayAroundTheSetAmountAndDuration()
    {
        Rig(new Vector3(0f, 1f, 0f));
        var shake = Action<TA_CameraShake>(a =>
        {
            a.ShakeAmount = 1f;
            a.RandomAmountOffset = 0.5f;
            a.Duration = 3f;
            a.RandomDurationOffset = 1f;
        });
        float strength = Common.MenuManager.GameSaveManager.SettingsData.VibrationStrength;
        // A fixed seed makes the 40 random offsets the same on every run.
        UnityEngine.Random.InitState(7);

        // All 40 shakes fire in one frame, and each must add exactly one motor-0 rumble.
        for (int i = 0; i < 40; i++) shake.Trigger();

        var rumbles = PlayerWorld.Pad.VibrationCalls.Where(c => c.Motor == 0).ToList();
        Assert.Equal(40, rumbles.Count);
        // ShakeAmount 1 ± 0.5 gives 0.5 to 1.5, and × 0.5 gives 0.25 to 0.75 of the strength; the
        // 1e-4 slack absorbs float rounding.
        Assert.All(rumbles, c => Assert.InRange(c.Level, 0.25f * strength - 1e-4f, 0.75f * strength + 1e-4f));
        // Duration 3 ± 1 gives 2 to 4 s, and × 1.3 gives 2.6 to 5.2 s.
        Assert.All(rumbles, c => Assert.InRange(c.Duration, 2f * 1.3f - 1e-4f, 4f * 1.3f + 1e-4f));
    }

    [Fact]
    public void G33_TogglesFlipAndAreUndoneWhenTheActionGoesOrTheSceneReloads()
    {
        Rig(new Vector3(0f, 1f, 0f));
        // In Toggle mode each action flips its setting from the current value, so triggering the
        // SSR action a second time turns it back on.
        var sinking = Action<TA_ToggleShadowSinking>(a => a.ShadowSinkingState = TA_ToggleGameObject.ActiveState.Toggle);
        var ssr = Action<TA_ToggleSSR>(a => a.SSR_State = TA_ToggleGameObject.ActiveState.Toggle);
        var overload = Action<TA_ToggleOverloadSSR>(a => a.OverloadSSRState = TA_ToggleGameObject.ActiveState.Toggle);

        sinking.Trigger();
        ssr.Trigger();
        overload.Trigger();
        Assert.True(ShadowFinder.SHADOW_SINKING_DISABLED);
        Assert.False(Common.SSR.enabled);
        Assert.True(Common.SSR.IsOverloadSSREnabled);
        ssr.Trigger();
        Assert.True(Common.SSR.enabled);

        // ResetAllPlayerSettings(true, true) is expected to clear the overload SSR and the static
        // shadow-sinking flag.
        Common.ResetAllPlayerSettings(true, true);
        Assert.False(Common.SSR.IsOverloadSSREnabled);
        Assert.False(ShadowFinder.SHADOW_SINKING_DISABLED);

        sinking.Trigger();
        Assert.True(ShadowFinder.SHADOW_SINKING_DISABLED);
        // Deactivating the action's GameObject is expected to undo its toggle and clear the flag
        // again.
        sinking.gameObject.SetActive(false);
        Assert.False(ShadowFinder.SHADOW_SINKING_DISABLED);
    }

    // Issue 5 item 11: the sink-depth curve follows the shortened sink duration, so the camera is at the bottom
    // when the sinking is done and the fade-out starts.
    [Fact]
    public void G33_ShorterShadowSinkKeepsTheCameraSinkInStep()
    {
        Rig(new Vector3(0f, 1f, 0f));
        var shorter = Action<TA_ChangeShadowSinkDuration>(a => a.ShadowSinkDurationMultiplier = 0.5f);
        var sink = Action<TA_SetPlayerState>(a => a.StateToChangeTo = "Player_State_ShadowSinking");
        // Expected time is the default SinkDuration halved by the 0.5 multiplier; for example, a 2
        // s default gives 1 s.
        float duration = _player.DefaultMovementSettings.Instance.SinkDuration * 0.5f;
        var screen = Common.MenuManager.ScreenFade;
        // The multiplier is applied before the state change that starts the sinking.
        shorter.Trigger();
        sink.Trigger();
        float start = Time.time;
        int frames = 0;
        // Frames run until the screen fade begins, capped at 500 so a fade that never starts ends
        // the loop and fails the checks instead of hanging.
        while (!screen.CurrentlyFading && frames++ < 500)
            EngineHost.RunFrame();

        Assert.IsType<Player_State_ShadowSinking>(_player.CurrentState);
        // The fade must begin between the shortened duration and 0.1 s after it.
        Assert.InRange(Time.time - start, duration, duration + 0.1f);
        // By then the camera has sunk to local y -1.3, within three decimals.
        Assert.Equal(-1.3f, Common.PlayerCameraTransform.localPosition.y, 3);
    }
}
