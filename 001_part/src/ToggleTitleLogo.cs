/*
 * Hides the object tagged with the title logo tag while this component is enabled, and shows it
 * again on disable, caching the first match found.
 */
using UnityEngine;

public class ToggleTitleLogo : MonoBehaviour {
    private GameObject _titleLogo;

	void OnEnable () {
        ShowTitleScreenLogo(false);
	}
	
	void OnDisable () {
        ShowTitleScreenLogo(true);
	}

    private void ShowTitleScreenLogo(bool show) {
        if (_titleLogo == null) {
            _titleLogo = GameObject.FindWithTag(LayerManager.TITLE_LOGO_TAG);
        }

        if (_titleLogo != null) {
            _titleLogo.SetActive(show);
        }
    }
}
