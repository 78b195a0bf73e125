using GalveNo.API;
using GalveNo.API.Analysis;

namespace XDepend.Proxy
{
    /// <summary>
    /// Creates the in-process data provider of a platform for the desktop GUI and the console.
    /// None is built yet (issue 7: the proxy over XDataProvider), so there is none to return.
    /// </summary>
    public static class PlatformManagerFactory
    {
        public static IPlatformProxy CreateInstance(Programminglanguage language)
        {
            return null;
        }
    }
}
