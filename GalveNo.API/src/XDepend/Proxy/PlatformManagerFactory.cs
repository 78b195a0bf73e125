using GalveNo.API;
using GalveNo.API.Analysis;
using IxlaVel.Platform.HigherLevel;
using NDepend.Platform.HigherLevel;

namespace XDepend.Proxy
{
    /// <summary>
    /// Creates the in-process data provider of a platform for the desktop GUI and the console: the
    /// proxy over XDataProvider. The platform of the language is registered first (Java for .jdproj
    /// projects, C/C++ for .cdproj projects).
    /// </summary>
    public static class PlatformManagerFactory
    {
        public static IPlatformProxy CreateInstance(Programminglanguage language)
        {
            if (language == Programminglanguage.Java)
                InitJava.Go();
            else if (language == Programminglanguage.CPP)
                InitCpp.Go();
            return new IxlaVel.Proxy.PlatformProxy(language);
        }
    }
}
