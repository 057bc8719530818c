/// <summary>
/// The languages of the game. The order is the order of LanguageChanger's dropdowns and of SteamManager.GetSteamLanguage.
/// </summary>
public enum Language
{
    English = 0,
    French = 1,
    Italian = 2,
    German = 3,
    Spanish = 4,
    Russian = 5,
    BrazilianPortuguese = 6,
    SimplifiedChinese = 7,
    Japanese = 8,
    Danish = 9
}
