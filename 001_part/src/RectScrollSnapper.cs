/*
 * Keeps the selected entry of a scroll list in view for keyboard and controller users. At Start it
 * adds a UISelectorElement to every active Selectable under the given parent, and each reports its
 * RectTransform back through SetScrollRect when selected. Update snaps the content panel to that
 * target while keyboard or controller input is in use. Mouse activity clears the target so the
 * mouse can scroll freely.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RectScrollSnapper : MonoBehaviour {
    #region Variables
    public GameObject ScrollParentToAddUISelectorsTo;
    public ScrollRect ScrollRect;
    public Vector2 ScrollOffset = new Vector2(42, -400);

    public RectTransform ContentPanel;
    public RectTransform CurrentlySelectedRect;

    private RectTransform FirstRectTransform;
    #endregion

    private void Start() {
        if (ScrollParentToAddUISelectorsTo != null) {
            AddUISelectorsToChildren();
        }
    }

    private void OnEnable() {
        // Null on the first enable because Start has not run yet; on later enables the list jumps
        // back to its first entry.
        if (FirstRectTransform != null) {
            SetScrollRect(FirstRectTransform);
            SnapTo(CurrentlySelectedRect);
        }
    }

    #region Set Scroll Rect
    public void SetScrollRect(RectTransform rect) {
        CurrentlySelectedRect = rect;
    }

    private void AddUISelectorsToChildren() {
        // GetComponentsInChildren without includeInactive skips inactive selectables.
        Selectable[] selectables = ScrollParentToAddUISelectorsTo.GetComponentsInChildren<Selectable>();

        for (int i = 0; i < selectables.Length; i++) {
            UISelectorElement selectorElement = selectables[i].gameObject.AddComponent<UISelectorElement>();
            selectorElement.RectScrollSnapper = this;

            if (i == 0) {
                FirstRectTransform = selectorElement.GetComponent<RectTransform>();
                SetScrollRect(FirstRectTransform);
            }
        }
    }

    #endregion

    #region Mouse, Keyboard, Controller Check
    private bool IsCurrentlyMouse() {
        if (Input.GetMouseButtonDown(0)) {
            return true;
        }
        return Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0 || Input.GetAxis("Mouse ScrollWheel") != 0;
    }

    private bool IsCurrentlyKeyboardOrController() {
        if (Player_Manager.Instance.Common.PlayerInput.GetAnyInput()) {
            return true;
        }

        // COMBAT If we have just initialized our game, and we haven't pressed keyboard - this is so we can snap to the first element
        if (Player_Manager.Instance.Common.PlayerInput.IsCurrentControllerAJoystick()) {
            return true;
        }

        return false;
    }
    #endregion

    private void Update() {
        if (IsCurrentlyMouse()) {
            // Clearing the target stops snapping until a selection sets a new one.
            CurrentlySelectedRect = null;
        }

        if (CurrentlySelectedRect != null && IsCurrentlyKeyboardOrController()) {
            SnapTo(CurrentlySelectedRect);
        }
    }

    #region Snap Methods
    private void SnapTo(RectTransform target) {
        // Layout is rebuilt first so the positions read below are current.
        Canvas.ForceUpdateCanvases();
        // Moves the content so the target lands on the scroll rect's origin, then adds
        // ScrollOffset. For example, content at (0,0) and a target at (10,-300) in scroll-rect
        // space give (-10,300), and adding (42,-400) gives (32,-100).
        ContentPanel.anchoredPosition = (Vector2)ScrollRect.transform.InverseTransformPoint(ContentPanel.position) - (Vector2)ScrollRect.transform.InverseTransformPoint(target.position);
        ContentPanel.anchoredPosition += ScrollOffset;
    }
    #endregion
}
