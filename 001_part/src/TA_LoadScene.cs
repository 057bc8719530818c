/*
 * Loads the scene at build index SceneToLoad in single mode, which replaces all loaded scenes.
 */
using UnityEngine.SceneManagement;

public class TA_LoadScene : TriggerAction {
    public int SceneToLoad;

    public override float Trigger() {
        SceneManager.LoadScene(SceneToLoad);
        return 0;
    }
}
