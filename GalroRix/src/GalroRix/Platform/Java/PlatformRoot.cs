using NDepend.AnalysisImpl;
using NDepend.Core.AnalysisBase;

namespace GalroRix.Platform.Java
{
   /// <summary>
   /// The Java platform once InitJava has set it up: the analysis takes its provider from here,
   /// and the in-process analysis runs it for .jdproj projects.
   /// </summary>
   public sealed class PlatformRoot
   {
      public static PlatformRoot Instance { get; internal set; }

      public static bool IsInitialized => Instance != null;

      public IPlatformAnalysis ProviderImpl { get; private set; }

      internal void SetProviderImpl(IPlatformAnalysis providerImpl)
      {
         ProviderImpl = providerImpl;
         InProcessAnalysis.RegisterPlatform(".jdproj", providerImpl);
      }
   }
}
