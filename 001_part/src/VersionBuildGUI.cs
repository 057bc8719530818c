/*
 * Shows the build version once at start and, when the static flag is set, the name of each scene
 * as it loads. The scene label is hidden at start and refreshed only from the sceneLoaded
 * callback, which is attached while the component is enabled.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class VersionBuildGUI : MonoBehaviour {

    //Public fields
    public Text VersionName;
    public Text PuzzleName;
    public static bool SHOW_PUZZLE_NAME;
    
    private void OnEnable()
    {
        SceneManager.sceneLoaded += SetGUISceneName;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= SetGUISceneName;
    }

    private void Start()
    {
        if (VersionName != null)
        {
            // A fixed en-US culture keeps the decimal point a period, so 1.5 shows as "v. 1.50" on
            // every system locale.
            var culture = new CultureInfo("en-US");
            VersionName.text = "v. " + BuildManager.CURRENT_VERSION.ToString("0.00", culture);
        }
        
        PuzzleName.enabled = false; //=> Bring back when trying to find camera bugs
    }

    private void SetGUISceneName(Scene scene, LoadSceneMode loadSceneMode)
    {
        // The flag is read on each load, so changing it takes effect at the next scene load.
        if (SHOW_PUZZLE_NAME == false)
        {
            PuzzleName.enabled = false;
            return;
        }
        PuzzleName.enabled = true;
        PuzzleName.text = scene.name;
    }
}
