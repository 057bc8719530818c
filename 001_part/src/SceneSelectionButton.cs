/*
 * Fills a level-select button with its sequence number and shortened scene name, and on click asks
 * GameplayChanger to load the level by SequenceIndex rather than by ScenePath.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneSelectionButton : MonoBehaviour
{
    public string ScenePath;
    public int SequenceIndex;
    public Button MyButton;
    public Text MyIndexText;
    public Text MySceneText;
    public Image MyIcon;
    public SceneSelectionMenuList SceneSelectionMenuList;

    private const string _folderPath = "PuzzleImages/";

    #region Start

    private void Start()
    {
        SetText();
        MyButton.onClick.AddListener(LoadMySceneViaPuzzleSequence);
    }
    #endregion

    #region Visuals

    private void SetIcon()
    {
        // Looks up a sprite under Resources named after the displayed scene text; if none is found
        // the icon keeps its current sprite.
        Sprite icon = Resources.Load<Sprite>(_folderPath + MySceneText.text);
        if(icon != null)
        {
            MyIcon.sprite = icon;
        }
    }

    private void SetText()
    {
        // SequenceIndex 3 shows "#3".
        MyIndexText.text = string.Format("#{0}", SequenceIndex);
        MySceneText.text = Loading_RootManager.TrimLongSceneName(ScenePath);
    }

    #endregion
    #region Functionality

    private void LoadMySceneViaPuzzleSequence()
    {
        GameplayChanger.LoadSpecificLevelViaRootManager(SequenceIndex);
    }
    #endregion
}
