using System;

namespace GalveNo.API.Localization
{
    /// <summary>
    /// The current language of the screens; views refresh their texts on LanguageChanged.
    /// </summary>
    public static class LocalizationService
    {
        public static string CurrentLanguage { get; private set; } = "EN";

        public static event Action LanguageChanged;

        public static void ChangeLanguage(string language)
        {
            CurrentLanguage = language;
            LanguageChanged?.Invoke();
        }
    }
}
