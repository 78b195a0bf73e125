using GalveNo.API;
using GalveNo.API.Analysis;
using NDepend.Platform.HigherLevel;

namespace XDepend.Proxy
{
    /// <summary>
    /// Creates the in-process data provider of a platform for the desktop GUI and the console: the
    /// proxy over XDataProvider. The Java platform is registered for .jdproj projects first.
    /// </summary>
    public static class PlatformManagerFactory
    {
        public static IPlatformProxy CreateInstance(Programminglanguage language)
        {
            if (language == Programminglanguage.Java)
                InitJava.Go();
            return new IxlaVel.Proxy.PlatformProxy(language);
        }
    }
}
