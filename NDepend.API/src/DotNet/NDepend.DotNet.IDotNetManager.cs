using System;
using System.Collections.Generic;
using NDepend.Path;
namespace NDepend.DotNet
{
	/// <summary>
	/// Profile of an installed platform.
	/// </summary>
	public enum DotNetProfile
	{
		DotNetFramework = 1,
		WinRT = 2,
		Silverlight = 3,
		AspNetMvc = 4
	}

	/// <summary>
	/// Gives information about installed platforms and projects.
	/// </summary>
	public interface IDotNetManager
	{
		/// <summary>
		/// Reports whether the given profile is installed at exactly that version.
		/// </summary>
		bool IsInstalled(DotNetProfile dotNetProfile, Version version);

		IEnumerable<Version> GetDotNetProfileVersionsInstalled(DotNetProfile dotNetProfile);

		/// <summary>
		/// A profile can have several directories for a single version.
		/// </summary>
		IEnumerable<IAbsoluteDirectoryPath> GetDotNetProfileDirectories(DotNetProfile dotNetProfile, Version version);

		bool IsProject(IAbsoluteFilePath filePath);

		IProjectInfo GetProjectInfo(IAbsoluteFilePath filePath);
	}
}
