/*
 * Works with Visual Studio solutions and projects. It lists the project files a solution or
 * project names and the recently used ones per VisualStudioVersion. It also checks whether a
 * version is installed, shows a selection dialog, and finds the NDepend project file attached to a
 * solution.
 */
using System;
using NDepend.Path;
namespace NDepend.DotNet.VisualStudio
{
using NDepend.Helpers;
	/// <summary>
	/// Gives access to Visual Studio solutions and projects.
	/// </summary>
	public interface IVisualStudioManager
	{
		IReadOnlyList<IAbsoluteFilePath> GetProjectsFromVisualStudioSolutionOrProject(IAbsoluteFilePath visualStudioSolutionOrProjectFilePath);

		IReadOnlyList<IAbsoluteFilePath> GetMostRecentlyUsedVisualStudioSolutionOrProject(VisualStudioVersion visualStudioVersion);

		bool IsVisualStudioVersionIntalled(VisualStudioVersion visualStudioVersion);

		bool ShowDialogSelectVisualStudioSolutionsOrProjects(IntPtr ownerWindowHandle, out System.Collections.Generic.ICollection<IAbsoluteFilePath> visualStudioSolutionsOrProjectsFilePaths);

		/// <summary>
		/// This overload gives no reason for a false result; the next one adds failureReason.
		/// </summary>
		bool TryGetNDependProjectFilePathAttachedToVisualStudioSolution(IAbsoluteFilePath visualStudioSolutionFilePath, out IAbsoluteFilePath ndependProjectFilePath);

		bool TryGetNDependProjectFilePathAttachedToVisualStudioSolution(IAbsoluteFilePath visualStudioSolutionFilePath, out IAbsoluteFilePath ndependProjectFilePath, out string failureReason);
	}

	/// <summary>
	/// Visual Studio versions.
	/// </summary>
	public enum VisualStudioVersion
	{
		/// <summary>
		/// Unknown is 0, so it is the default value of an unset VisualStudioVersion.
		/// </summary>
		Unknown = 0,
		V7_2003 = 1,
		V8_2005 = 2,
		V9_2008 = 3,
		V10_2010 = 4,
		V11_2012 = 5,
		V12_2013 = 6,
		V14_2015 = 7,
		V15_2017 = 8
	}
}
