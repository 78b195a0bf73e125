/*
 * Declares four internal abstract classes, each implementing one interface: IProjectInfo,
 * IProjectReference, IDotNetManager and IVisualStudioManager. Each class redeclares every member
 * of its interface as abstract, so the classes add no behavior and cannot be instantiated. A
 * concrete subclass has to override each member.
 */
using System;
using System.Collections.Generic;
using NDepend.Path;

namespace NDepend.DotNet {

  /// <summary>
  /// All eight properties are abstract and get-only, so a subclass supplies every value;
  /// ProjectsReferences is typed with the NDepend.Helpers list interface rather than a System one.
  /// </summary>
  internal abstract class IProjectInfoContract : IProjectInfo {
    public abstract string FileNameWithoutExtension { get; }
    public abstract IAbsoluteFilePath FilePath { get; }

    public abstract Version Version { get; }

    public abstract bool IsStrongNamed { get; }

    public abstract bool PDBAvailable { get; }
    public abstract Version TargetRuntime { get; }
    public abstract PlatformTarget PlatformTarget { get; }
    public abstract NDepend.Helpers.IReadOnlyList<IProjectReference> ProjectsReferences { get; }
  }
  internal abstract class IProjectReferenceContract : IProjectReference {
    public abstract string FileNameWithoutExtension { get; }
    public abstract Version Version { get; }
  }
  /// <summary>
  /// Each of the five methods is abstract, so version checks, directory lookup and project
  /// detection all come from the subclass.
  /// </summary>
  internal abstract class IDotNetManagerContract : IDotNetManager {
    public abstract bool IsInstalled(DotNetProfile dotNetProfile, Version version);
    public abstract IEnumerable<Version> GetDotNetProfileVersionsInstalled(DotNetProfile dotNetProfile);
    public abstract IEnumerable<IAbsoluteDirectoryPath> GetDotNetProfileDirectories(DotNetProfile dotNetProfile, Version version);
    public abstract bool IsProject(IAbsoluteFilePath filePath);
    public abstract IProjectInfo GetProjectInfo(IAbsoluteFilePath filePath);
  }
}

namespace NDepend.DotNet.VisualStudio {

  internal abstract class IVisualStudioManagerContract : IVisualStudioManager {
    public abstract NDepend.Helpers.IReadOnlyList<IAbsoluteFilePath> GetProjectsFromVisualStudioSolutionOrProject(IAbsoluteFilePath visualStudioSolutionOrProjectFilePath);
    public abstract NDepend.Helpers.IReadOnlyList<IAbsoluteFilePath> GetMostRecentlyUsedVisualStudioSolutionOrProject(VisualStudioVersion visualStudioVersion);
    public abstract bool IsVisualStudioVersionIntalled(VisualStudioVersion visualStudioVersion);
    public abstract bool ShowDialogSelectVisualStudioSolutionsOrProjects(IntPtr ownerWindowHandle, out ICollection<IAbsoluteFilePath> visualStudioSolutionsOrProjectsFilePaths);
    public abstract bool TryGetNDependProjectFilePathAttachedToVisualStudioSolution(IAbsoluteFilePath visualStudioSolutionFilePath, out IAbsoluteFilePath ndependProjectFilePath);
    /// <summary>
    /// This overload adds an out failureReason string beside the out path; being abstract too, it
    /// must be implemented separately from the overload above.
    /// </summary>
    public abstract bool TryGetNDependProjectFilePathAttachedToVisualStudioSolution(IAbsoluteFilePath visualStudioSolutionFilePath, out IAbsoluteFilePath ndependProjectFilePath, out string failureReason);
  }
}
