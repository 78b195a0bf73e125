using NDepend.Project;
using NDepend.ReservedLowLevel;

namespace NDepend.Analysis {
   /// <summary>
   /// Extension methods to get the analysis results of a project and to run an analysis.
   /// </summary>
   public static class ExtensionMethodsProjectAnalysis {
      internal interface IExtensionMethodsProjectAnalysis {
         NDepend.Helpers.IReadOnlyList<IAnalysisResultRef> GetAvailableAnalysisResultsRefs(IProject project);
         bool TryGetMostRecentAnalysisResultRef(IProject project, out IAnalysisResultRef analysisResultRef);
      }

      /// <summary>Runs an analysis; set by the analysis component.</summary>
      public interface IExtensionMethodsProjectRunAnalysis {
      }

      internal static IExtensionMethodsProjectAnalysis s_ExtensionMethodsDelegatedImpl;
      internal static IExtensionMethodsProjectRunAnalysis s_ProjectRunAnalysisDelegatedImpl;
      static IProjectManager s_ProjectManager;

      internal static void SetProjectManager(IProjectManager projectManager) {
         s_ProjectManager = projectManager;
      }

      /// <summary>
      /// Gets the references of the analysis results available for <paramref name="project"/>, most recent first.
      /// </summary>
      public static NDepend.Helpers.IReadOnlyList<IAnalysisResultRef> GetAvailableAnalysisResultsRefs(this IProject project) {
         APIInitializer.EnsureAPIInitialized();
         return s_ExtensionMethodsDelegatedImpl.GetAvailableAnalysisResultsRefs(project);
      }

      /// <summary>
      /// Gets the reference of the most recent analysis result of <paramref name="project"/>; returns false if there is none.
      /// </summary>
      public static bool TryGetMostRecentAnalysisResultRef(this IProject project, out IAnalysisResultRef analysisResultRef) {
         APIInitializer.EnsureAPIInitialized();
         return s_ExtensionMethodsDelegatedImpl.TryGetMostRecentAnalysisResultRef(project, out analysisResultRef);
      }
   }
}
