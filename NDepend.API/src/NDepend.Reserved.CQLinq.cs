/*
 * Defines the context a CQLinq query runs against: the code base, a just-my-code view, a
 * comparison context, issue sets and their diff, and debt settings together with a formatter. It
 * also exposes thirty-two numbered predicates over code elements and thirty-two numbered
 * evaluators returning nullable ushort values, reached through fixed slot names rather than an
 * index. The accessors fix what a consumer may change on an existing context: some members are
 * read-only, some read-write, and DebtSettings is write-only.
 */
using System;
using System.Collections.Generic;
using NDepend;
using NDepend.TechnicalDebt;
using NDepend.Trend;
using NDepend.CodeToCQLinq;
using NDepend.CodeModel;
using NDepend.Issue;
using NDepend.CQLinq;
using NDepend.Reserved.CQLinq;
using NDepend.CQLinq.Helpers;
using NDepend.Reflection;
using NDepend.Path;
using NDepend.Project;
using NDepend.Util;
using NDepend.Context;
using NDepend.Helpers;
using NDepend.Windows;

namespace NDepend
{
	namespace Reserved
	{
		namespace CQLinq
		{
			public interface ICQLinqExecutionContext
			{
				/// <summary>
				/// Get-only, unlike JustMyCode, IssuesSet and IssuesSetDiff, which can be replaced
				/// on the same context.
				/// </summary>
				ICodeBase CodeBase { get; }
				ICodeBaseView JustMyCode { get; set; }
				ICompareContext CompareContext { get; }
				bool CompareContextDefined { get; }
				IIssuesSet IssuesSet { get; set; }
				IIssuesSetDiff IssuesSetDiff { get; set; }
				/// <summary>
				/// Write-only; among these interfaces the only getter for debt settings is
				/// IDebtFormatter.DebtSettings, reached here through DebtFormatter.
				/// </summary>
				DebtSettings DebtSettings { set; }
				IDebtFormatter DebtFormatter { get; }

				IEnumerable<NDepend.Reserved.Linq.UniqueLoopObject> UniqueLoop { get; }
				/// <summary>
				/// Slots 0 to 31 give exactly thirty-two predicates, each taking one ICodeElement
				/// and returning a bool. Because the slots are separate properties, a thirty-third
				/// means adding a member here and to every implementer. The explicit public
				/// modifiers need C# 8 or later and change nothing, since interface members are
				/// public by default.
				/// </summary>
				public Predicate<ICodeElement> Predicate0 { get; }
				public Predicate<ICodeElement> Predicate1 { get; }
				public Predicate<ICodeElement> Predicate2 { get; }
				public Predicate<ICodeElement> Predicate3 { get; }
				public Predicate<ICodeElement> Predicate4 { get; }
				public Predicate<ICodeElement> Predicate5 { get; }
				public Predicate<ICodeElement> Predicate6 { get; }
				public Predicate<ICodeElement> Predicate7 { get; }
				public Predicate<ICodeElement> Predicate8 { get; }
				public Predicate<ICodeElement> Predicate9 { get; }
				public Predicate<ICodeElement> Predicate10 { get; }
				public Predicate<ICodeElement> Predicate11 { get; }
				public Predicate<ICodeElement> Predicate12 { get; }
				public Predicate<ICodeElement> Predicate13 { get; }
				public Predicate<ICodeElement> Predicate14 { get; }
				public Predicate<ICodeElement> Predicate15 { get; }
				public Predicate<ICodeElement> Predicate16 { get; }
				public Predicate<ICodeElement> Predicate17 { get; }
				public Predicate<ICodeElement> Predicate18 { get; }
				public Predicate<ICodeElement> Predicate19 { get; }
				public Predicate<ICodeElement> Predicate20 { get; }
				public Predicate<ICodeElement> Predicate21 { get; }
				public Predicate<ICodeElement> Predicate22 { get; }
				public Predicate<ICodeElement> Predicate23 { get; }
				public Predicate<ICodeElement> Predicate24 { get; }
				public Predicate<ICodeElement> Predicate25 { get; }
				public Predicate<ICodeElement> Predicate26 { get; }
				public Predicate<ICodeElement> Predicate27 { get; }
				public Predicate<ICodeElement> Predicate28 { get; }
				public Predicate<ICodeElement> Predicate29 { get; }
				public Predicate<ICodeElement> Predicate30 { get; }
				public Predicate<ICodeElement> Predicate31 { get; }

				/// <summary>
				/// The thirty-two evaluators mirror the predicate slots, mapping a code element to
				/// a ushort in 0 to 65535, or to null when they give no value for that element.
				/// </summary>
				public Func<ICodeElement, ushort?> Evaluator0 { get; }
				public Func<ICodeElement, ushort?> Evaluator1 { get; }
				public Func<ICodeElement, ushort?> Evaluator2 { get; }
				public Func<ICodeElement, ushort?> Evaluator3 { get; }
				public Func<ICodeElement, ushort?> Evaluator4 { get; }
				public Func<ICodeElement, ushort?> Evaluator5 { get; }
				public Func<ICodeElement, ushort?> Evaluator6 { get; }
				public Func<ICodeElement, ushort?> Evaluator7 { get; }
				public Func<ICodeElement, ushort?> Evaluator8 { get; }
				public Func<ICodeElement, ushort?> Evaluator9 { get; }
				public Func<ICodeElement, ushort?> Evaluator10 { get; }
				public Func<ICodeElement, ushort?> Evaluator11 { get; }
				public Func<ICodeElement, ushort?> Evaluator12 { get; }
				public Func<ICodeElement, ushort?> Evaluator13 { get; }
				public Func<ICodeElement, ushort?> Evaluator14 { get; }
				public Func<ICodeElement, ushort?> Evaluator15 { get; }
				public Func<ICodeElement, ushort?> Evaluator16 { get; }
				public Func<ICodeElement, ushort?> Evaluator17 { get; }
				public Func<ICodeElement, ushort?> Evaluator18 { get; }
				public Func<ICodeElement, ushort?> Evaluator19 { get; }
				public Func<ICodeElement, ushort?> Evaluator20 { get; }
				public Func<ICodeElement, ushort?> Evaluator21 { get; }
				public Func<ICodeElement, ushort?> Evaluator22 { get; }
				public Func<ICodeElement, ushort?> Evaluator23 { get; }
				public Func<ICodeElement, ushort?> Evaluator24 { get; }
				public Func<ICodeElement, ushort?> Evaluator25 { get; }
				public Func<ICodeElement, ushort?> Evaluator26 { get; }
				public Func<ICodeElement, ushort?> Evaluator27 { get; }
				public Func<ICodeElement, ushort?> Evaluator28 { get; }
				public Func<ICodeElement, ushort?> Evaluator29 { get; }
				public Func<ICodeElement, ushort?> Evaluator30 { get; }
				public Func<ICodeElement, ushort?> Evaluator31 { get; }
			}
		}
	}
}
