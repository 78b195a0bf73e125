/*
 * An issue a rule raised on a code element, with its debt, annual interest, severity and the
 * record behind it.
 */
using System;
using NDepend.CodeModel;
using NDepend.TechnicalDebt;
namespace NDepend.Issue
{
using NDepend.Helpers;
	/// <summary>
	/// Represents an issue raised by a rule on a code element.
	/// </summary>
	public interface IIssue
	{
		IRule Rule { get; }

		ICodeElement CodeElement { get; }

		/// <summary>
		/// Paired with CodeElementInBaselineWasRemoved, which flags a removed baseline element.
		/// </summary>
		ICodeElement CodeElementInBaseline { get; }

		bool CodeElementInBaselineWasRemoved { get; }

		Debt Debt { get; }

		AnnualInterest AnnualInterest { get; }

		Severity Severity { get; }

		TimeSpan BreakingPoint { get; }

		double AnnualInterestPercent { get; }

		IssueReferenceRecord ReferenceRecord { get; }

		IRecord Record { get; }

		IReadOnlyList<string> ColumnsNames { get; }

		/// <summary>
		/// Check this before relying on SourceDecl.
		/// </summary>
		bool SourceFileDeclAvailable { get; }

		ISourceDecl SourceDecl { get; }
	}
}
