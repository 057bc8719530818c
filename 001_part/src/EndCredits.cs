/*
 * Runs the end-credits scene. On start it forces vertical sync to one, puts the player into
 * Player_State_Useless, hides the gameplay HUDs and activates the credits menu. Each frame it
 * updates a hold-to-quit timer driven by the menu button. When the timer reaches 0.9 it stops the
 * scroll and calls CreditsHaveFinished, which restores the earlier vsync count and fires the
 * configured trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class EndCredits : MonoBehaviour
{
    public Animator ScrollingCredits;
    public TriggerCall TriggerToCallAfterCreditsHaveEnded;

    private const float _fastSpeed = 6.0f;
    private const float _normalSpeed = 1.0f;

    private int _previousVSyncCount;
    
    public Text QuitPrompt;
    public Image QuitBar;

    private const float _holdDownQuitTime = 1.5f;
    private bool _isGoingToTitleScreen = false;

    private float _quitTimer = 0f;

    // Use this for initialization
    void Start ()
    {
        // The previous vsync count is kept so that CreditsHaveFinished can put it back.
        _previousVSyncCount = QualitySettings.vSyncCount;
        QualitySettings.vSyncCount = 1;

        Player_Manager.Instance.SetState(typeof(Player_State_Useless), null);
        GameplayGUIManager.Instance.HideGameGUI(true);
        Player_Manager.Instance.Common.MenuManager.ToggleMenuRelatedHUDs(false);
        Player_Manager.Instance.Common.MenuManager.ActivateEndCredits();

        QuitBar.fillAmount = 0f;
        QuitPrompt.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Once quitting has started, the timer and prompt are no longer touched, so
        // CreditsHaveFinished is not reached from here a second time.
        if (_isGoingToTitleScreen)
        {
            return;
        }

        ShowQuitPrompt();
    }

    private void ShowQuitPrompt()
    {
        if (Player_Manager.Instance.Common.PlayerInput.GetMenuButton())
        {
            // Holding adds deltaTime/1.5 per frame, so reaching the 0.9 threshold takes about 1.35
            // s of continuous holding.
            _quitTimer += Time.deltaTime / _holdDownQuitTime;
        }
        else
        {
            // Releasing drains twice as fast, so a full bar empties in 0.75 s.
            _quitTimer -= Time.deltaTime / _holdDownQuitTime * 2f;
        }

        if (_quitTimer <= 0)
        {
            _quitTimer = 0;
            QuitPrompt.gameObject.SetActive(false);
            QuitBar.fillAmount = 0f;
            return;
        }

        // The bar fill is the timer itself, which stays between 0 and just over 0.9.
        QuitBar.fillAmount = _quitTimer;
        QuitPrompt.gameObject.SetActive(true);

        if (_quitTimer >= 0.9f)
        {
            _isGoingToTitleScreen = true;
            ScrollingCredits.speed = 0;
            QuitBar.fillAmount = 0f;
            QuitPrompt.gameObject.SetActive(false);
            CreditsHaveFinished();
        }
    }

    public void CreditsHaveFinished()
    {
        // This runs from the quit path above and, being public, can also be called from elsewhere;
        // either way vsync is restored first.
        QualitySettings.vSyncCount = _previousVSyncCount;

        if (TriggerToCallAfterCreditsHaveEnded != null)
        {
            TriggerToCallAfterCreditsHaveEnded.Trigger(false);
        }
    }
}
