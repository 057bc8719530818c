/*
 * Keeps a UI Text showing the uppercase translation of Key, in the font that matches the dyslexia
 * setting. While enabled, it listens to LocalizationManager's static language and font events.
 * Derived classes change what is shown by overriding ChangeMyText and ChangeMyFont.
 */
using UnityEngine;
using UnityEngine.UI;
using static LocalizationManager;

public class LocalizedMenuText : MonoBehaviour
{
    public string Key;
    public ChangeUIFontOnButtonFocus.MyFontStyle DefaultFontType;

    private Text _text;

    #region Start/Stop

    private void OnEnable()
    {
        // Runs before ChangeMyFont because it fetches _text, which the base ChangeMyFont uses
        // without a null check.
        ChangeMyText();
        OnInterfaceLanguageChange += ChangeMyText;
        OnFontChanged += ChangeMyFont;
        ChangeMyFont();
    }

    private void OnDisable()
    {
        // Unsubscribing matters because the delegates are static and would otherwise keep calling
        // this component after it is disabled or destroyed.
        OnInterfaceLanguageChange -= ChangeMyText;
        OnFontChanged -= ChangeMyFont;
    }

    private void Start()
    {
        TextSetup();
    }
    #endregion

    #region Text Setup

    private void TextSetup()
    {
        if(_text == null)
        {
            _text = GetComponent<Text>();
        }

        if (_text != null)
        {
            // Best fit shrinks the text to the box; wrapping plus truncation keeps long
            // translations inside it.
            _text.resizeTextForBestFit = true;
            _text.horizontalOverflow = HorizontalWrapMode.Wrap;
            _text.verticalOverflow = VerticalWrapMode.Truncate;
        }
    }

    protected virtual void ChangeMyText()
    {
        if (_text == null)
        {
            _text = GetComponent<Text>();
        }

        string langValue = Player_Manager.Instance.Common.MenuManager.LocalizationManager.GetLocalizedInterfaceItemValue(Key);
        if(langValue != EMPTY_VALUE)
        {
            // A key with no translation leaves whatever text is already shown.
            _text.text = langValue.ToUpper();
        }
    }

    protected virtual void ChangeMyFont()
    {
        if (Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.UseDyslexicFont)
        {
            // Bold style maps to the bold dyslexic font, any other style to the light one.
            _text.font = DefaultFontType == ChangeUIFontOnButtonFocus.MyFontStyle.Bold ? LanguageChanger.BoldFontDyslexic : LanguageChanger.LightFontDyslexic;
            return;
        }

        if (DefaultFontType == ChangeUIFontOnButtonFocus.MyFontStyle.Bold)
        {
            _text.font = LanguageChanger.BoldFont;
        }
        else
        {
            _text.font = LanguageChanger.LightFont;
        }
    }
    #endregion
}
