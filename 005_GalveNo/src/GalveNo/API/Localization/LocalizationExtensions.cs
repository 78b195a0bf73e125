namespace GalveNo.API.Localization
{
    /// <summary>
    /// "text".Loc(): the text in the current language (Localization.Loc).
    /// </summary>
    public static class LocalizationExtensions
    {
        public static string Loc(this string key)
        {
            return Localization.Loc(key);
        }
    }
}
