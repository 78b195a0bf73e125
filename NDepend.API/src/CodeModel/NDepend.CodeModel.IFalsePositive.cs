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
	///		Represents a false positive declaration that ignores a rule on a range of code lines.
	/// </summary>
	public interface IFalsePositive
	{
		/// <summary>
		///		The rule id that is ignored in the code range.
		/// </summary>
		string RuleId { get;}

		/// <summary>
		/// The code begin line to ignore rule
		/// </summary>
		int BeginLine { get;}
		/// <summary>
		/// The code end line to ignore rule
		/// </summary>
		int EndLine { get;}
	}
}
