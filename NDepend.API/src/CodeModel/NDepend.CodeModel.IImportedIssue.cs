using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using NDepend;
using NDepend.Helpers;
using NDepend.Path;
using NDepend.Issue;
using NDepend.DotNet;
using NDepend.Library;
using NDepend.TechnicalDebt;
using NDepend.DotNet.VisualStudio;
namespace NDepend.CodeModel
{
	/// <summary>
	///     Represents an issue computed externally for example from code analysis in a CI server.
	/// </summary>
	public interface IImportedIssue : IField, IMember, IAnnotationTarget
	{
		/// <summary>
		///     The issue file path.
		/// </summary>
		string FilePath { get;}

		/// <summary>
		///     The issue type. For example in case of compilation warnings can be `Warning`, etc.
		/// </summary>
		string Type { get;}

		/// <summary>
		///     The issue description.
		/// </summary>
		string Description { get;}

		/// <summary>
		///     The originating tool name.
		/// </summary>
		string ToolName { get;}

		/// <summary>
		///     The issue begin line in file. Minimum value is 1.
		/// </summary>
		int BeginLine { get;}

		/// <summary>
		///     The issue end line in file. Equals BeginLine if the issue surface doesn't span over several lines.
		/// </summary>
		int EndLine { get;}

		/// <summary>
		///     The issue begin column in file. Minimum value is 1.
		/// </summary>
		int BeginColumn { get;}

		/// <summary>
		///     The issue end column in file. Minimum value is 1.
		/// </summary>
		int EndColumn { get;}

		/// <summary>
		///     The issue broken rule Id.
		/// </summary>
		string IssueFamilly { get;}

		/// <summary>
		///     The issue broken rule severity (for example `Error` or `Warning`)
		/// </summary>
		string Severity { get;}

		/// <summary>
		///     The issue priority.
		/// </summary>
		int Priority { get;}

		/// <summary>
		///     The method associated with the issue. May be null.
		/// </summary>
		IMethod RelatedMethod { get;}

		/// <summary>
		///     The type associated with the issue. May be null.
		/// </summary>
		IType RelatedClass { get;}

		/// <summary>
		///     The project associated with the issue.
		/// </summary>
		IProject RelatedProject { get;}

		/// <summary>
		///     The number of duplication copies.
		/// </summary>
		int NbDuplicationCopies { get;}

		/// <summary>
		///     The number of duplication lines copied.
		/// </summary>
		int NbLinesCopied { get;}
	}
}
