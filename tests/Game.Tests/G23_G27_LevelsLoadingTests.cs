/*
 * Tests level selection, sequence loading through the connection hall, and the F2T lock, each
 * starting from the title's main menu through MenuRun. Root looks up Loading_RootManager afresh on
 * each use because managers come and go as scenes load. Its CurrentLevelIndex and _scenesActivated
 * show which levels the sequence has reached. Progress is seeded with SetLevel before the menus
 * open, walking holds the vertical move axis on the test pad, and buying marks the full-game DLC
 * as installed through SteamApps.
 */
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class G23_G27_LevelsLoadingTests : GameTest
{
    static string ActiveScene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// FindObjectOfType runs on every access, so this returns whichever root manager is loaded at
    /// that moment, or null.
    /// </summary>
    static Loading_RootManager Root => Object.FindObjectOfType<Loading_RootManager>();

    static PuzzleChooserItem[] OpenLevelSelection(MenuManager menu)
    {
        // The chooser items are read after the click, once level selection has built them under
        // the menu.
        MenuRun.Click("LevelSelection");
        return menu.GetComponentsInChildren<PuzzleChooserItem>();
    }

    /// <summary>
    /// Marks the full-game DLC as installed; the F2T tests call this partway through so they can
    /// watch locked levels open.
    /// </summary>
    static void BuyFullGame() => SteamApps.SetDlcInstalled(SteamManager.LIGHTMATTER_FULL_GAME_DLC_PACKAGE_ID, true);

    // ---- G23: level and puzzle selection ----

    // Also keeps issue 5 item 1: without Player_Manager.ToggleLoadingManager handing the root manager to
    // Common.LoadingRootManager, the chooser finds no root manager and builds no button.
    [Fact]
    public void G23_LevelSelectionBuildsButtonsGreysLockedLevelsAndLoadsTheChosenOne()
    {
        var menu = MenuRun.StartToMainMenu();
        // SetLevel(1, false) leaves levels 0 and 1 open, so the chooser shows white, white, grey,
        // grey for items 1 to 4.
        menu.GameSaveManager.ProgressData.SetLevel(1, false);

        var items = OpenLevelSelection(menu);

        Assert.Equal(MenuManager.MenuType.PuzzleSelectTopMenu, menu.CurrentMenu);
        // The labels are one-based, so level index 0 shows as "1".
        Assert.Equal(new[] { "1", "2", "3", "4" }, items.Select(i => i.Text.text));
        Assert.Equal(new[] { Color.white, Color.white, Color.grey, Color.grey }, items.Select(i => i.Image.color));
        // G22: the list scrolls to the item selected by keyboard or pad
        var content = (RectTransform)items[0].transform.parent;
        // Selects the last item and moves down for one frame so the snapper takes it, then zeroes
        // the axis so later frames don't keep scrolling.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(items[3].gameObject);
        PlayerWorld.Pad.SetAxis("MoveVertical", -1f);
        EngineHost.RunFrame();
        PlayerWorld.Pad.SetAxis("MoveVertical", 0f);
        Assert.Same(items[3].transform, menu.PuzzleSelectionMenu.GetComponent<RectScrollSnapper>().CurrentlySelectedRect);
        Assert.Equal(new Vector2(42f, -400f), content.anchoredPosition); // the item's place (the content's own, unlaid) plus the offset

        MenuRun.Click("PuzzleChooserItem_2"); // locked: nothing happens
        // 100 frames give a load time to start, so finding the title scene still active shows that
        // the locked item loaded nothing.
        EngineHost.RunFrames(100);
        Assert.Equal(GameScenes.TitleScene, ActiveScene);
        Assert.Equal(MenuManager.MenuType.PuzzleSelectTopMenu, menu.CurrentMenu);

        MenuRun.Click("PuzzleChooserItem_1");
        // Choosing an open level closes the menu at once, before its scene finishes loading.
        Assert.Equal(MenuManager.MenuType.None, menu.CurrentMenu);
        MenuRun.RunUntilLoaded(GameScenes.Levels[1]);

        Assert.Equal(GameScenes.Levels[1], ActiveScene);
        Assert.Equal(1, Root.CurrentLevelIndex);
        // This is the same anchor position the other tests expect after a load, and the 0.5 margin
        // allows for small drift after placement.
        var anchor = new Vector3(0f, 1f, -5f);
        Assert.True(Vector3.Distance(anchor, Player_Manager.Instance.transform.position) < 0.5f);
        Assert.IsType<Player_State_Standard>(Player_Manager.Instance.CurrentState);
    }

    [Fact]
    public void G23_SceneSelectionListMakesAButtonPerLevelThatLoadsIt()
    {
        var menu = MenuRun.StartToMainMenu();
        SceneSelectionMenuList list = null;
        // The list and its button prefab are built inside EngineHost.Build with every field the
        // list reads already set, and the RunFrame that follows lets the list build its buttons.
        EngineHost.Build(() =>
        {
            var prefab = EngineHost.CreatePrefab("SceneButton");
            var button = prefab.AddComponent<SceneSelectionButton>();
            button.MyButton = prefab.AddComponent<Button>();
            button.MyButton.targetGraphic = prefab.AddComponent<Image>();
            button.MyIndexText = GameScenes.UIObject("Index", prefab.transform, typeof(Text)).GetComponent<Text>();
            button.MySceneText = GameScenes.UIObject("Scene", prefab.transform, typeof(Text)).GetComponent<Text>();
            button.MyIcon = GameScenes.UIObject("Icon", prefab.transform, typeof(Image)).GetComponent<Image>();
            var go = GameScenes.UIObject("SceneSelection", menu.transform);
            list = go.AddComponent<SceneSelectionMenuList>();
            list.ContentTransform = GameScenes.UIObject("Content", go.transform).transform;
            list.ButtonPrefab = prefab;
            // Button colours alternate, so the second button (index 1) takes ButtonColor2, which
            // is grey here.
            list.ButtonColor1 = Color.white;
            list.ButtonColor2 = Color.grey;
        });
        EngineHost.RunFrame();

        var buttons = list.ContentTransform.GetComponentsInChildren<SceneSelectionButton>();
        Assert.Equal(GameScenes.Levels, buttons.Select(b => b.MySceneText.text));
        // These labels are zero-based with a # prefix, unlike the chooser's one-based labels.
        Assert.Equal(new[] { "#0", "#1", "#2", "#3" }, buttons.Select(b => b.MyIndexText.text));
        Assert.Equal(Color.grey, buttons[1].MyButton.image.color);

        // Invoking onClick directly skips the event system and tests only the handler the list
        // attached.
        buttons[2].MyButton.onClick.Invoke();
        MenuRun.RunUntilLoaded(GameScenes.Levels[2]);
        Assert.Equal(GameScenes.Levels[2], ActiveScene);

        // Deactivating the list clears its buttons, and the true argument makes the check count
        // inactive children as well.
        list.gameObject.SetActive(false);
        EngineHost.RunFrame();
        Assert.Empty(list.ContentTransform.GetComponentsInChildren<SceneSelectionButton>(true));
    }

    // ---- G24: scene-sequence loading and the connection hall ----

    [Fact]
    public void G24_PlayLoadsTheSequencesFirstLevelAndPlacesThePlayerAtItsAnchor()
    {
        var menu = MenuRun.StartToMainMenu();

        MenuRun.Click("PlayGame");
        // Twenty frames are too few for the load to finish, which the next assert relies on.
        EngineHost.RunFrames(20);
        Assert.Equal(GameScenes.TitleScene, ActiveScene); // still loading in the background
        MenuRun.RunUntilLoaded(GameScenes.Levels[0]);

        // Only the first level has been activated in the sequence so far.
        Assert.Equal(new List<string> { GameScenes.Levels[0] }, Root._scenesActivated);
        Assert.Equal(0, Root.CurrentLevelIndex);
        Assert.Equal(MenuManager.MenuType.None, menu.CurrentMenu);
        Assert.True(Vector3.Distance(new Vector3(0f, 1f, -5f), Player_Manager.Instance.transform.position) < 0.5f);
        Assert.IsType<Player_State_Standard>(Player_Manager.Instance.CurrentState);
    }

    // Walks forward (the move axis held) until the scene is active, or the frames run out.
    static void WalkUntil(string scene, int maxFrames = 400)
    {
        // The axis stays held when this returns, so callers zero it when they need the player to
        // stand still.
        PlayerWorld.Pad.SetAxis("MoveVertical", 1f);
        // The loop stops on the first frame the scene is active, so no extra frame runs after
        // arrival.
        for (int i = 0; i < maxFrames && ActiveScene != scene; i++) EngineHost.RunFrame();
    }

    [Fact]
    public void G24_WalkingThroughTheConnectionHallCarriesThePlayerIntoTheNextLevel()
    {
        MenuRun.StartToMainMenu();
        MenuRun.Click("PlayGame");
        MenuRun.RunUntilLoaded(GameScenes.Levels[0]);
        var hall = Object.FindObjectOfType<Loading_ConnectionHallManager>();

        // Sixty frames of walking don't reach the end of the hall, so the hall is still
        // IdleWaiting.
        WalkUntil(GameScenes.Levels[1], 60);
        Assert.Equal(Loading_ConnectionHallManager.ConnectionHallLoadingState.IdleWaiting, hall._loadingState); // still far from the end
        // This walk uses the default 400-frame cap, and one more frame runs after the scene
        // becomes active before the hall's state is checked.
        WalkUntil(GameScenes.Levels[1]);
        EngineHost.RunFrame();

        Assert.Equal(GameScenes.Levels[1], ActiveScene);
        Assert.Equal(1, Root.CurrentLevelIndex);
        Assert.Equal(new[] { GameScenes.Levels[0], GameScenes.Levels[1] }, Root._scenesActivated);
        Assert.Equal(new Vector3(0f, 1f, -5f), hall.transform.position); // snapped onto the new level's anchor, the player inside
        Assert.True(Vector3.Distance(hall.transform.position, Player_Manager.Instance.transform.position) < 5f);
        Assert.Equal(Loading_ConnectionHallManager.ConnectionHallLoadingState.NextSceneFullyActivated, hall._loadingState);
        Assert.True(hall.ExitDoorAnimator.GetBool("OpenDoor"));
        // This flag is static, so it must be cleared once the move is over or it would still be
        // set for the next hall.
        Assert.False(Loading_ConnectionHallManager.CURRENTLY_PERFORMING_CONNECTION_HALL_LOADING);
    }

    // G10 with G24: Retry Puzzle in the pause menu while the hall holds the next level preloaded at 90 %.
    [Fact]
    public void G10_G24_RetryPuzzleWhileTheHallPreloadsReloadsTheLevelWithThePlayerAtTheAnchor()
    {
        MenuRun.StartToMainMenu();
        MenuRun.Click("PlayGame");
        MenuRun.RunUntilLoaded(GameScenes.Levels[0]);
        var player = Player_Manager.Instance;
        var hall = Object.FindObjectOfType<Loading_ConnectionHallManager>();
        // Walks until the next level is 90% loaded, records the current scene's handle, then moves
        // the player off the anchor so the reload's placement can be seen.
        WalkUntilPreloaded();
        int level = SceneManager.GetActiveScene().handle;
        player.transform.position = new Vector3(5f, 0.9f, 5f);

        MenuRun.PressMenuButton();
        MenuRun.Click("RetryPuzzle");
        MenuRun.RunUntilLoaded(GameScenes.Levels[0]);

        Assert.False(Loading_RootManager.CurrentlyLoadingManualScene);
        // A new handle shows that the level scene was loaded again rather than kept.
        Assert.NotEqual(level, SceneManager.GetActiveScene().handle);
        Assert.Equal(GameScenes.Levels[0], ActiveScene);
        // Unity's overloaded == reports a destroyed object as null, so this shows the old hall was
        // removed along with the old scene.
        Assert.True(hall == null);
        Assert.True(Vector3.Distance(new Vector3(0f, 1f, -5f), player.transform.position) < 0.5f);
        Assert.IsType<Player_State_Standard>(player.CurrentState);

        // walking on, the reloaded level's own hall carries the player into level 2 once, onto its floor
        WalkUntil(GameScenes.Levels[1]);
        // Stops walking and gives the player 30 frames to land before the height is checked.
        PlayerWorld.Pad.SetAxis("MoveVertical", 0f);
        EngineHost.RunFrames(30);
        Assert.Equal(GameScenes.Levels[1], ActiveScene);
        // There are exactly two entries, so level 1 was activated only once despite the preload
        // held before the retry.
        Assert.Equal(new[] { GameScenes.Levels[0], GameScenes.Levels[1] }, Root._scenesActivated);
        // A height between 0.5 and 1.5 puts the player on the floor, neither fallen through it nor
        // left above it.
        Assert.InRange(player.transform.position.y, 0.5f, 1.5f);
        Assert.IsType<Player_State_Standard>(player.CurrentState);
    }

    static void WalkUntilPreloaded()
    {
        PlayerWorld.Pad.SetAxis("MoveVertical", 1f);
        // The wait is capped at 400 frames, and the assert below fails the test if the 90% mark is
        // never reached.
        for (int i = 0; i < 400 && !Root.SceneLoader.SceneLoaded90Percent; i++) EngineHost.RunFrame();
        PlayerWorld.Pad.SetAxis("MoveVertical", 0f);
        Assert.True(Root.SceneLoader.SceneLoaded90Percent);
    }

    // G10 with G24: Quit to title while the hall holds the next level preloaded; Play again, and the walk goes on into level 2.
    [Fact]
    public void G10_G24_QuitToTitleWhileTheHallPreloadsThenPlayWalksIntoTheNextLevel()
    {
        var menu = MenuRun.StartToMainMenu();
        MenuRun.Click("PlayGame");
        MenuRun.RunUntilLoaded(GameScenes.Levels[0]);
        // The level is left with the next one preloaded, and quitting to the title has to clear
        // that state.
        WalkUntilPreloaded();

        MenuRun.PressMenuButton();
        MenuRun.Click("QuitToTitleScreen");
        MenuRun.RunUntilLoaded(GameScenes.TitleScene);
        MenuRun.Click("PlayGame");
        MenuRun.RunUntilLoaded(GameScenes.Levels[0]);
        // The second Play must still reach level 1 by walking, through the hall of the freshly
        // loaded level.
        WalkUntil(GameScenes.Levels[1]);
        PlayerWorld.Pad.SetAxis("MoveVertical", 0f);
        EngineHost.RunFrames(30);

        Assert.Equal(GameScenes.Levels[1], ActiveScene);
        Assert.IsType<Player_State_Standard>(Player_Manager.Instance.CurrentState);
        // The menu button still opens the pause menu in level 1, so menu handling survived the
        // quit and the restart.
        MenuRun.PressMenuButton();
        Assert.Equal(MenuManager.MenuType.MainMenu, menu.CurrentMenu);
    }

    // ---- G27: F2T level lock ----

    [Fact]
    public void G27_LevelsAfterTooSenseToGatesStayLockedUntilThePurchase()
    {
        var menu = MenuRun.StartToMainMenu();
        // UnlockAllLevels raises saved progress, yet item 4 stays grey because level 3 lies
        // outside F2T.
        GameplayChanger.UnlockAllLevels();

        var items = OpenLevelSelection(menu);
        Assert.Equal(new[] { Color.white, Color.white, Color.white, Color.grey }, items.Select(i => i.Image.color));
        // Level index 3 is outside F2T, which is what keeps its item locked without the purchase.
        Assert.False(Root.LevelPartOfF2T(3));
        MenuRun.Click("PuzzleChooserItem_3");
        EngineHost.RunFrames(100);
        Assert.Equal(GameScenes.TitleScene, ActiveScene);

        BuyFullGame();
        // Pressing the menu button closes the selection, so reopening it rebuilds the items with
        // the purchase taken into account.
        MenuRun.PressMenuButton();
        items = OpenLevelSelection(menu);
        Assert.Equal(Color.white, items[3].Image.color);
        MenuRun.Click("PuzzleChooserItem_3");
        MenuRun.RunUntilLoaded(GameScenes.Levels[3]);
        Assert.Equal(GameScenes.Levels[3], ActiveScene);
    }

    [Fact]
    public void G27_ContinuingPastTheFreeLevelsStartsAtTheFirstLevelWhileUnpaid()
    {
        var menu = MenuRun.StartToMainMenu();
        // Saved progress points at level 3, which F2T does not include.
        menu.GameSaveManager.ProgressData.SetLevel(3, false);

        MenuRun.Click("PlayGame");
        MenuRun.RunUntilLoaded(GameScenes.Levels[0]);

        // Without the purchase, Play falls back to level 0 and logs the reason.
        Assert.Equal(GameScenes.Levels[0], ActiveScene);
        Assert.Equal(0, Root.CurrentLevelIndex);
        Assert.Contains(EngineHost.Log, l => l.Contains("haven't purchased full game"));
    }

    [Fact]
    public void G27_TheGateAtTheEndOfTooSenseToGatesStopsTheWalkUntilThePurchase()
    {
        var menu = MenuRun.StartToMainMenu();
        // The run starts at level 2, the last level these tests reach without buying.
        menu.GameSaveManager.ProgressData.SetLevel(2, false);
        MenuRun.Click("PlayGame");
        MenuRun.RunUntilLoaded(GameScenes.Levels[2]);
        var f2t = Object.FindObjectOfType<F2TManager>();

        // The walk is capped at 300 frames and ends in front of the F2T gate, with the player's z
        // still short of the gate's.
        WalkUntil(GameScenes.Levels[3], 300);
        Assert.Equal(GameScenes.Levels[2], ActiveScene);
        Assert.True(Player_Manager.Instance.transform.position.z < f2t.transform.position.z);
        Assert.Equal("UNLOCK THE FULL GAME", f2t.UnlockText.text);
        Assert.True(f2t.UnlockText.gameObject.activeInHierarchy);

        // The last recorded store overlay must be the one for the full-game DLC package.
        f2t.OpenDLCStorePage();
        Assert.Equal(SteamManager.LIGHTMATTER_FULL_GAME_DLC_PACKAGE_ID, SteamFriends.StoreOverlaysOpened.Last().Value);
        BuyFullGame();
        WalkUntil(GameScenes.Levels[3]);
        Assert.Equal(GameScenes.Levels[3], ActiveScene);
        // Once the purchase is seen, the gate disables itself and the player walks on into level
        // 3.
        Assert.False(f2t.enabled);
        WalkUntil(BuildManager.END_CREDITS); // the last level ends in the credits
        Assert.Equal(BuildManager.END_CREDITS, ActiveScene);
    }
}
