using GalveNo.GUI.Components.Search;
using GalveNo.GUI.Components.Search.SearchByName;
using Xunit;

namespace XDepend.Tests
{
    /// <summary>
    /// Code search by name (the search pages and the city's search box): the CQLinq query it
    /// builds from the typed names and the name options.
    /// </summary>
    public class GuiPages2Tests
    {
        /// <summary>
        /// Exact names: each name is compared in lower case and any one of them matches, inside
        /// the application's methods only.
        /// </summary>
        [Fact]
        public void ExactNamesMatchAnyOneIgnoringCase()
        {
            string query = SearchByNameQueryGenerater.Go("Draw Area!", "Method", SearchOptions.NameExactName);

            Assert.Equal("from method in Application.Methods where\r\n" +
                         "   method.Name.ToLower() == @\"draw\" ||\r\n" +
                         "   method.Name.ToLower() == @\"area\"\r\n" +
                         "select method", query);
        }

        /// <summary>
        /// The default options: the names are regular expressions on the simple name, all must
        /// match, case is ignored (\i), and third-party types are searched too.
        /// </summary>
        [Fact]
        public void DefaultSearchIsACaseInsensitiveRegexOnSimpleNames()
        {
            string query = SearchByNameQueryGenerater.Go("Sha.e ^C", "Type", SearchOptions.Default);

            Assert.Equal("from e in Types where\r\n" +
                         "   e.SimpleNameLike(@\"Sha.e\\i\") &&\r\n" +
                         "   e.SimpleNameLike(@\"^C\\i\")\r\n" +
                         "select e", query);
        }
    }
}
