// Stand-in for the Java platform's registry (GalroRix.Platform.Java.PlatformRoot): InitJava creates
// it once and gives it the Java provider, which the in-process analysis then runs for .jdproj
// projects.
using NDepend.AnalysisImpl;
using NDepend.Core.AnalysisBase;

namespace GalroRix.Platform.Java
{
    public sealed class PlatformRoot
    {
        public static PlatformRoot Instance { get; set; }
        public static bool IsInitialized => Instance != null;

        public IPlatformAnalysis ProviderImpl { get; private set; }

        public void SetProviderImpl(IPlatformAnalysis provider)
        {
            ProviderImpl = provider;
            InProcessAnalysis.RegisterPlatform(".jdproj", provider);
        }
    }
}
