/*
 * Tells its RectScrollSnapper to make this element's RectTransform the snap target whenever the
 * event system selects it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UISelectorElement : MonoBehaviour, ISelectHandler {
    public RectScrollSnapper RectScrollSnapper;
    private RectTransform _rectTransform;

    private void Start() {
        _rectTransform = GetComponent<RectTransform>();
    }

    public void OnSelect(BaseEventData eventData) {
        RectScrollSnapper.SetScrollRect(_rectTransform);
    }
}
