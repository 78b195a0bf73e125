namespace GalveNo.API.Localization
{
    /// <summary>
    /// The texts of the screens in the current language. The product has no translated texts,
    /// so every text is its own key.
    /// </summary>
    public static class Localization
    {
        public static string Loc(string key)
        {
            return key;
        }

        /// <summary>
        /// The plural ending of a word in the current language, given as its English ending.
        /// </summary>
        public static string Plural(string ending)
        {
            return ending;
        }
    }

    /// <summary>
    /// Loc in the form "text".Loc(), for the files that write it so. It is a class of its own, so
    /// that files importing Localization with using static still find Loc as a plain name.
    /// </summary>
    public static class LocalizationExtensions
    {
        public static string Loc(this string key)
        {
            return Localization.Loc(key);
        }
    }
}
