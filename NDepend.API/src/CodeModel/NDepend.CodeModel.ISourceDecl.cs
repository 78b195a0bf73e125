using System.Runtime.CompilerServices;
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
	///     Represents the source declaration of a code element, could be a type, a method or a field.
	/// </summary>
	public interface ISourceDecl
	{
		/// <summary>
		///     Gets source file corresponding to this line of code
		/// </summary>
		ISourceFile SourceFile { get; }

		/// <summary>
		///     Gets the first one-based line of code corresponding to this source declaration, can be 0 if not available
		/// </summary>
		uint Line { get; }

		/// <summary>
		///     Gets the last one-based line of code corresponding to this source declaration, can be 0 if not available 
		/// </summary>
		uint EndLine { get; }

		/// <summary>
		///     Gets the one-based column of code corresponding to this source declaration, can be 0 if not available
		/// </summary>
		uint Column { get; }
	}
}
