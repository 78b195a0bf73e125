using NDepend.Core.AnalysisBase;

namespace GalroRix.Platform.Java
{
   /// <summary>
   /// The Java platform once InitJava has set it up: the analysis takes its provider from here.
   /// </summary>
   public sealed class PlatformRoot
   {
      public static PlatformRoot Instance { get; internal set; }

      public static bool IsInitialized => Instance != null;

      public IPlatformAnalysis ProviderImpl { get; private set; }

      internal void SetProviderImpl(IPlatformAnalysis providerImpl)
      {
         ProviderImpl = providerImpl;
      }
   }
}
