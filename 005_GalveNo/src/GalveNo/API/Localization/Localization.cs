namespace GalveNo.API.Localization
{
    /// <summary>
    /// The texts of the screens in the current language. The product has no translated texts,
    /// so every text is its own key.
    /// </summary>
    public static class Localization
    {
        public static string Loc(this string key)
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
}
