using NDepend.Path;
using NDepend.ReservedLowLevel;

namespace NDepend.Project {
   /// <summary>
   /// Extension methods on <see cref="IProject"/>.
   /// </summary>
   public static class ExtensionMethodsProject {
      internal interface IExtensionMethodsProject {
         IAbsoluteDirectoryPath GetOutputDirectoryAbsolutePath(IProject project);
      }

      internal static IExtensionMethodsProject s_ExtensionMethodsDelegatedImpl;

      /// <summary>
      /// Gets the output directory of <paramref name="project"/>, resolved against the project file's directory when relative.
      /// </summary>
      public static IAbsoluteDirectoryPath GetOutputDirectoryAbsolutePath(this IProject project) {
         APIInitializer.EnsureAPIInitialized();
         return s_ExtensionMethodsDelegatedImpl.GetOutputDirectoryAbsolutePath(project);
      }
   }
}
