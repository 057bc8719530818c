/*
 * Serializable shapes that JsonUtility fills from the interface language file: an Items array of
 * entries, each holding an ID and one string per supported language. GetValue picks the string for
 * a given Language value.
 */
using System;

[Serializable]
public class LocalizationMenuData
{
    public LocalizationMenuItem[] Items;
}

[Serializable]
public class LocalizationMenuItem
{
    #region Variables

    /// <summary>
    /// Key for LocalizationManager's dictionary, matched there ignoring case.
    /// </summary>
    public string ID;
    public string English;
    public string French;
    public string Italian;
    public string German;
    public string Spanish;
    public string Russian;
    public string BrazilianPortuguese;
    public string SimplifiedChinese;
    public string Japanese;
    public string Danish;
    #endregion

    #region Functionality

    public string GetValue(Language language)
    {
        string value = "";

        switch (language)
        {
            case Language.English:
                value = English;
                break;

            case Language.French:
                value = French;
                break;

            case Language.Italian:
                value = Italian;
                break;

            case Language.German:
                value = German;
                break;

            case Language.Spanish:
                value = Spanish;
                break;

            case Language.Russian:
                value = Russian;
                break;

            case Language.BrazilianPortuguese:
                value = BrazilianPortuguese;
                break;

            case Language.SimplifiedChinese:
                value = SimplifiedChinese;
                break;

            case Language.Japanese:
                value = Japanese;
                break;

            case Language.Danish:
                value = Danish;
                break;
        }
 
        // Only an empty result falls back to English, e.g. an item with German "" shows its
        // English text; a language outside the switch also leaves "" and gets English.
        if(value == "")
        {
            value = English;
        }

        return value;
    }
    #endregion
}
