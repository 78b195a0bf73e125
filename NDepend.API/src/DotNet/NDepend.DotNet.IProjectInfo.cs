using System;
using NDepend.Path;
namespace NDepend.DotNet
{
using NDepend.Helpers;
	/// <summary>
	/// Information about a project.
	/// </summary>
	public interface IProjectInfo
	{
		string FileNameWithoutExtension { get; }

		IAbsoluteFilePath FilePath { get; }

		Version Version { get; }

		bool IsStrongNamed { get; }

		/// <summary>
		/// PDBAvailable tells whether debug symbols were found next to the project.
		/// </summary>
		bool PDBAvailable { get; }

		Version TargetRuntime { get; }

		PlatformTarget PlatformTarget { get; }

		/// <summary>
		/// Lists the references this project declares, each by name and version only.
		/// </summary>
		IReadOnlyList<IProjectReference> ProjectsReferences { get; }
	}

	/// <summary>
	/// Reference from a project to another project.
	/// </summary>
	public interface IProjectReference
	{
		string FileNameWithoutExtension { get; }

		Version Version { get; }
	}

	/// <summary>
	/// Target platform of a project.
	/// </summary>
	public enum PlatformTarget
	{
		/// <summary>
		/// The default 0 means the platform could not be found.
		/// </summary>
		Unknow = 0,
		AnyCPU = 1,
		x86 = 2,
		Itanium = 3,
		x64 = 4
	}
}
