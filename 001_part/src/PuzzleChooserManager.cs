/*
 * Builds the puzzle chooser list at Awake, creating one button per scene in the loading manager's
 * read-only scene list. Each button is initialized with its index and a reference back to this
 * manager, which it uses for previews. The first item, second item, last item and back button are
 * then linked into a wrap-around navigation loop. Whichever item reports a selection has its
 * screenshot loaded from Resources and shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleChooserManager : MonoBehaviour {
    #region Variables
    public GameObject PuzzleButtonPrefab;
    public Transform PuzzleListParent;
    public ScrollRect PuzzleChooserScrollRect;
    public RectScrollSnapper RectScrollSnapper;
    public Button BackButton;
    public Sprite DefaultPuzzleImage;

    private Image _currentScreenshot;
    #endregion

    #region Event
    private void Awake() {
        _currentScreenshot = GetComponent<Image>();
        // Hidden until the first item reports a selection.
        _currentScreenshot.enabled = false;

        CreatePuzzleButtons();
    }
    #endregion

    #region Puzzle Initialization
    private void CreatePuzzleButtons() {
        int numberOfPuzzles = 0;
        PuzzleChooserItem firstItem = null, secondItem = null, lastItem = null;

        // With no player or loading manager, the count stays 0 and no buttons are made.
        if (Player_Manager.Instance != null && Player_Manager.Instance.Common != null && Player_Manager.Instance.Common.LoadingRootManager != null) {
            numberOfPuzzles = Player_Manager.Instance.Common.LoadingRootManager.CurrentReadOnlyScenes.Count;
        }

        for (int i = 0; i < numberOfPuzzles; i++) {
            GameObject newPuzzleButton = Instantiate(PuzzleButtonPrefab, PuzzleListParent);
            newPuzzleButton.name = "PuzzleChooserItem_" + i;
            PuzzleChooserItem puzzleChooserItem = newPuzzleButton.GetComponent<PuzzleChooserItem>();
            puzzleChooserItem.Initialize(i, this);

            if (i == 0) {
                newPuzzleButton.AddComponent<UISetFocusOnEnable>(); // We don't do this in the button itself, because it will sound the level, and make everything slow
                firstItem = puzzleChooserItem;
            } else if (i == 1) {
                secondItem = puzzleChooserItem;
            }
            // This is not an else branch because with one puzzle the first item is also the last.
            if (i == numberOfPuzzles - 1) {
                lastItem = puzzleChooserItem;
            }
        }

        SetNavigationLoop(firstItem, secondItem, lastItem);
    }

    private void SetNavigationLoop(PuzzleChooserItem p0, PuzzleChooserItem p1, PuzzleChooserItem pFinal) {
        // Needs at least two items and a back button; with fewer, the prefab's own navigation is
        // kept.
        if (p0 == null || p1 == null || pFinal == null || BackButton == null) return;

        Navigation newNav = new Navigation();
        // Up from the first item goes to the back button. From the back button, up wraps to the
        // last item and down returns to the first. With 5 puzzles the loop uses indices 0, 1 and
        // 4; other items keep their own navigation.
        newNav.mode = Navigation.Mode.Explicit;
        newNav.selectOnUp = BackButton;
        newNav.selectOnDown = p1.Button;
        p0.Button.navigation = newNav;

        newNav = new Navigation();
        newNav.mode = Navigation.Mode.Explicit;
        newNav.selectOnUp = pFinal.Button;
        newNav.selectOnDown = p0.Button;
        BackButton.navigation = newNav;
    }
    #endregion

    #region Preview Puzzles
    public void SetCurrentPuzzleSelected(string puzzleImage) {
        _currentScreenshot.enabled = true;

        Sprite spriteToLoad = DefaultPuzzleImage;
        // Looks up Resources/PuzzleScreenshots/<name>; an empty name or a missing sprite falls
        // back to DefaultPuzzleImage.
        if (puzzleImage != "") {
            Sprite testSprite = Resources.Load<Sprite>("PuzzleScreenshots/" + puzzleImage);
            if (testSprite != null) {
                spriteToLoad = testSprite;
            }
        }

        _currentScreenshot.sprite = spriteToLoad;
    }
    #endregion
}
