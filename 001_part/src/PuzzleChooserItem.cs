/*
 * Implements one level button in the puzzle chooser. PuzzleChooserManager creates it and calls
 * Initialize with a zero-based level index. After that the button colours itself by whether that
 * level is unlocked, and recolours on pause-menu and save-data events. Selecting or hovering sends
 * the level's puzzle name, or an empty string when locked, to the manager for a preview. Clicking
 * loads the level only when it is unlocked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PuzzleChooserItem : MonoBehaviour, ISelectHandler, IPointerEnterHandler {
    #region Variables and Properties
    public Text Text;
    public Image Image;

    public Color ValidColor = Color.white;
    public Color InvalidColor = Color.grey;

    public Button Button { get; set; } // This must be public, because it is used in puzzleChooserManager
    private PuzzleChooserManager puzzleChooserManager;

    private int _myLevel = 1;
    private bool _hasBeenInitialized = false;

    /// <summary>
    /// Outside the editor, a level counts as unlocked only when it is part of F2T, is valid and is
    /// not above HighestUnlockedLevel; with HighestUnlockedLevel 3, indices 0 to 3 qualify. In the
    /// editor any valid level counts. Returns false when the player or save managers are missing.
    /// </summary>
    private bool LevelHasBeenUnlocked {
        get {
            if (Player_Manager.Instance == null || Player_Manager.Instance.LoadingRootManager == null) return false; // this happens because the puzzle chooser is using "Awake" and is being called too early
            if (Player_Manager.Instance == null || Player_Manager.Instance.Common.MenuManager.GameSaveManager == null) return false;
            if (Application.isEditor && Player_Manager.Instance.Common.LoadingRootManager.LevelIsValid(_myLevel)) return true;
            return (Player_Manager.Instance.Common.LoadingRootManager.LevelPartOfF2T(_myLevel) && Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.HighestUnlockedLevel >= _myLevel) 
                                                                                                && Player_Manager.Instance.Common.LoadingRootManager.LevelIsValid(_myLevel);
        }
    }
    #endregion

    #region Events
    private void OnEnable() {
        MenuManager.OnPauseMenu += SetValidColors;
        GameplayChanger.OnUnlockingAllSaveData += SetValidColors;
        GameplayChanger.OnClearingAllSaveData += SetValidColors;

        // When the item is instantiated this runs before Initialize, so it logs and returns;
        // Initialize then colours the item itself.
        SetValidColors();
    }

    private void OnDisable() {
        MenuManager.OnPauseMenu -= SetValidColors;
        GameplayChanger.OnUnlockingAllSaveData -= SetValidColors;
        GameplayChanger.OnClearingAllSaveData -= SetValidColors;
    }

    /// <summary>
    /// Adapter matching the OnPauseMenu signature; the open flag is ignored.
    /// </summary>
    private void SetValidColors(bool menuOpen) {
        SetValidColors();
    }

    private void SetValidColors() {
        if (!_hasBeenInitialized) {
            CustomDebug.LogError("ERROR. PuzzleItem has not been initialized!", DebugType.SettingMenus, this);
            return;
        }

        if (LevelHasBeenUnlocked) {
            Text.color = ValidColor;
            Image.color = ValidColor;
        } else {
            Text.color = InvalidColor;
            Image.color = InvalidColor;
        }
    }
    #endregion

    #region Initialization
    public void Initialize(int level, PuzzleChooserManager manager) {
        Button = GetComponent<Button>();
        Button.onClick.AddListener(LoadLevel);
        _myLevel = level;
        puzzleChooserManager = manager;


        // Labels are one-based: index 0 shows 1.
        Text.text = (_myLevel + 1).ToString();
        _hasBeenInitialized = true;

        SetValidColors();
    }
    #endregion

    #region Loading
    private void SelectPuzzle() {
        // An empty name makes the manager show its default image.
        string puzzlePreviewImage = LevelHasBeenUnlocked ? Player_Manager.Instance.Common.LoadingRootManager.GetPuzzleName(_myLevel) : "";
        puzzleChooserManager.SetCurrentPuzzleSelected(puzzlePreviewImage);
    }

    private void LoadLevel() {
        // Clicks on locked or uninitialised items do nothing.
        if (LevelHasBeenUnlocked && _hasBeenInitialized) {
            Player_Manager.Instance.Common.MenuManager.GameSaveManager.ProgressData.SetLevel(_myLevel, true);
            GameplayChanger.LoadSpecificLevelViaRootManager(_myLevel);           
        }
    }
    #endregion

    /// <summary>
    /// Keyboard or controller selection and mouse hover both update the preview.
    /// </summary>
    public void OnSelect(BaseEventData eventData) {
        SelectPuzzle();
        UISetFocusOnEnable.SelectUIElement(Button);
    }

    public void OnPointerEnter(PointerEventData eventData) {
        SelectPuzzle();
    }
}
