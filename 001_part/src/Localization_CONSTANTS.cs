/// <summary>
/// Constants of the localization system. LocalizationManager imports it with `using static`; none of its members are read.
/// </summary>
public static class Localization_CONSTANTS
{
}
