using GalveNo.API;
using GalveNo.API.Analysis;
using NDepend.Platform.HigherLevel;

namespace XDepend.Proxy
{
    /// <summary>
    /// The in-process platform proxy of a language, for the desktop GUI and the console: the Java
    /// platform is registered for .jdproj projects first.
    /// </summary>
    public static class PlatformManagerFactory
    {
        public static IPlatformProxy CreateInstance(Programminglanguage programminglanguage)
        {
            if (programminglanguage == Programminglanguage.Java)
                InitJava.Go();
            return new IxlaVel.Proxy.PlatformProxy(programminglanguage);
        }
    }
}
