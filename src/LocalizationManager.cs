/*
 * Wraps Lean Localization and returns the key itself when it has no translation.
 */
using Lean.Localization;

public static class LocalizationManager
{
    public static string GetLanguage()
    {
        return LeanLocalization.CurrentLanguage;
    }

    public static string GetTranslation(string key)
    {
        var translation = LeanLocalization.GetTranslationText(key);
        return translation ?? key;
    }
}
