using NDepend.Path;
using NDepend.ReservedLowLevel;

namespace NDepend.Trend {
   public static class ExtensionMethodsTrend {
      internal interface IExtensionMethodsTrend {
         ITrendStore GetTrendStoreFromDirectory(IAbsoluteDirectoryPath dir);
      }

      /// <summary>
      /// Assigned by NDependServicesProvider.Init and null until then, so every call first goes
      /// through EnsureAPIInitialized.
      /// </summary>
      internal static IExtensionMethodsTrend s_ExtensionMethodsDelegatedImpl;

      ///<summary> 
      /// Gets the <see cref="ITrendStore"/> for the directory that holds the metrics history.
      /// </summary> 
      /// <param name="directoryPath">Specify the directory containing the metrics history. </param>
      ///<returns> 
      /// The returned <see cref="ITrendStore"/> object is the repository to query the history directory,
      /// and to persist new metrics values into it.
      ///</returns>
      public static ITrendStore GetTrendStoreFromDirectory(this IAbsoluteDirectoryPath directoryPath) {
         // This must run before the delegate below is read, because the field stays null until
         // initialization assigns it.
         APIInitializer.EnsureAPIInitialized();

         return s_ExtensionMethodsDelegatedImpl.GetTrendStoreFromDirectory(directoryPath);
      }
   }
}
