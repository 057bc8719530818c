/*
 * Shows an uppercased, localized unlock label and checks every frame until the full-game DLC
 * counts as owned, then fires a trigger once and disables itself. The label is set in Start and
 * set again whenever the interface language changes, through a handler added in OnEnable and
 * removed in OnDisable. Ownership comes from SteamPurchaseConfirmed, which returns true at once in
 * the editor and otherwise needs Steam initialized by SteamManager and the DLC installed.
 */
using TMPro;
using UnityEngine;

public class F2TManager : MonoBehaviour
{
    #region DLC
    public static readonly string F2T_END_LEVEL = "TooSenseToGates";

    public TriggerAbstract TriggerToCallWhenPurchaseConfirmed;
    public TextMeshPro UnlockText;
    private string _unlockTextKey = "unlock_full_game_button";
    #endregion

    private bool _purchaseHasBeenConfirmed;


    #region OPENING THINGS
    private void OnEnable()
    {
        LocalizationManager.OnInterfaceLanguageChange += ChangeUnlockTextLanguage;
    }

    private void OnDisable()
    {
        LocalizationManager.OnInterfaceLanguageChange -= ChangeUnlockTextLanguage;
    }

    private void Start()
    {
        ChangeUnlockTextLanguage();
    }

    private void ChangeUnlockTextLanguage()
    {
        string textToTranslate = Player_Manager.Instance.Common.MenuManager.LocalizationManager.GetLocalizedInterfaceItemValue(_unlockTextKey);
        // When the key has no translation, the label keeps its current text instead of showing the
        // empty marker.
        if (textToTranslate != LocalizationManager.EMPTY_VALUE)
        {
            UnlockText.text = textToTranslate.ToUpper();
        }
    }
    #endregion

    private void Update()
    {
        ConfirmPurchase();
    }
    
    private void ConfirmPurchase()
    {
        if (!_purchaseHasBeenConfirmed && SteamPurchaseConfirmed())
        {
            CustomDebug.Log("F2T Purchase confirmed!", DebugType.PlatformAPIs);
            TriggerToCallWhenPurchaseConfirmed.Trigger(false);
            // The flag and disabling the component together keep the trigger from firing again on
            // later frames.
            _purchaseHasBeenConfirmed = true;
            enabled = false;
        }
    }

    public void OpenDLCStorePage()
    {
        OpenDLCSteamOverlay(SteamManager.LIGHTMATTER_FULL_GAME_DLC_PACKAGE_ID);
    }

    public static void OpenDLCSteamOverlay(uint id)
    {
        if (SteamManager.SteamHasBeenInitialized)
        {
            CustomDebug.Log($"Opening Steam store page: App ID {id}", DebugType.PlatformAPIs);
            Steamworks.SteamFriends.OpenStoreOverlay(id);
        }
    }

    public static bool SteamPurchaseConfirmed()
    {
        if (Application.isEditor)
        {
            return true;
        }

        if (SteamManager.SteamHasBeenInitialized && Steamworks.SteamApps.IsDlcInstalled(SteamManager.LIGHTMATTER_FULL_GAME_DLC_PACKAGE_ID))
        {
            return true;
        }

        return false;
    }
}
