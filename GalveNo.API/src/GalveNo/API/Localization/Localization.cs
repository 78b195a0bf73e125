using System;
using System.Collections.Generic;
using System.IO;

namespace GalveNo.API.Localization
{
    /// <summary>
    /// The texts of the screens. Most keys are English texts and are shown as they are; the keys
    /// that are names (menu and column captions, the context menu's query names, the element kinds
    /// such as "ProjectSensitive") get their text from the English table Localization.txt,
    /// embedded beside this file ("key=text" lines). There are no translations: every language
    /// the language switch offers (EN, DE, CN, JP, FR, ES) shows the English texts.
    /// </summary>
    public static class Localization
    {
        private static readonly Lazy<Dictionary<string, string>> s_Texts = new Lazy<Dictionary<string, string>>(ReadTexts);

        public static string Loc(string key)
        {
            return key != null && s_Texts.Value.TryGetValue(key, out var text) ? text : key;
        }

        /// <summary>
        /// The plural ending of a word in the current language, given as its English ending.
        /// </summary>
        public static string Plural(string ending)
        {
            return ending;
        }

        private static Dictionary<string, string> ReadTexts()
        {
            var texts = new Dictionary<string, string>();
            using (var stream = typeof(Localization).Assembly.GetManifestResourceStream("GalveNo.API.Localization.Localization.txt"))
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int equal = line.IndexOf('=');
                    if (equal > 0)
                        texts[line.Substring(0, equal)] = line.Substring(equal + 1);
                }
            }
            return texts;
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
