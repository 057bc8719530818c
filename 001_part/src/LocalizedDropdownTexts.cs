/*
 * Dropdown variant of LocalizedMenuText: SetOptionKeys adds the keys as the dropdown's options,
 * and each refresh replaces option i's text with the uppercase translation of key i. It relies on
 * the base class's enable-time subscriptions, so language and font changes reach it through the
 * overrides.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using static LocalizationManager;

public class LocalizedDropdownTexts : LocalizedMenuText
{
    private Dropdown _dropdown;

    private List<string> _dropdownKeyValues = new List<string>();

    #region Start
    public void SetOptionKeys(List<string> optionKeyNames)
    {
        if(_dropdown == null)
        {
            _dropdown = GetComponent<Dropdown>();
        }

        if(_dropdown != null)
        {
            // The list is kept by reference, and option i is paired with key i when translating.
            _dropdownKeyValues = optionKeyNames;
            _dropdown.AddOptions(optionKeyNames);
            ChangeMyText();
        }
    }
    #endregion

    #region Text Setup

    protected override void ChangeMyText()
    {
        // Returns early when the base OnEnable calls this before any keys are set.
        if(_dropdownKeyValues == null || _dropdownKeyValues.Count == 0)
        {
            return;
        }

        for (int i = 0; i < _dropdownKeyValues.Count; i++)
        {
            string langValue = Player_Manager.Instance.Common.MenuManager.LocalizationManager.GetLocalizedInterfaceItemValue(_dropdownKeyValues[i]);
            if(langValue != EMPTY_VALUE)
            {
                // Keys with no translation keep their current option text, which starts as the key
                // itself.
                _dropdown.options[i].text = langValue.ToUpper();
            }
        }

        // Makes the caption showing the selected option pick up the new text.
        _dropdown.RefreshShownValue();
    }

    protected override void ChangeMyFont()
    {
        if(_dropdown != null)
        {
            if (Player_Manager.Instance.Common.MenuManager.GameSaveManager.SettingsData.UseDyslexicFont)
            {
                _dropdown.itemText.font = LanguageChanger.BoldFontDyslexic;
            }
            else
            {
                // Only the item template's font is switched, and only once the dropdown has been
                // found by SetOptionKeys.
                _dropdown.itemText.font = LanguageChanger.BoldFont;
            }
        }
    }
    #endregion
}
