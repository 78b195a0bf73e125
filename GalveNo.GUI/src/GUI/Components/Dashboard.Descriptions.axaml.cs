/*
 * Builds the dashboard's summary texts and turns clicks on its metric and skill counters into
 * navigation on the parent window. A pointer press on a metric TextBlock maps the block's Name to
 * a code-query string, either written inline or taken from DashboardQueryGenerator, and hands it
 * to m_ParentWindow.GotoGeneratedQuery. The static summary helpers assemble lists of Avalonia
 * inlines for the analysed project and, when comparing, for the baseline: project name, analysis
 * date, and product name with version. UpdateSkills fills the skill counters from a CodingSkills
 * value, and PopulateProjectDescription rebuilds the two summary grids from DashboardData. Every
 * click handler relies on m_ParentWindow being assigned before the user can press anything.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using GalveNo.API.Dashboard;
using GalveNo.API.Localization;
using GalveNo.Helpers;

using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Documents;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

using Avalonia.Threading;

using GalveNo.API;

using GalveNo.CodeModel;

using LiveChartsCore.SkiaSharpView.Avalonia;

using AvaloniaGraphControl;
using GalveNo.GUI.Model;
using Issue = GalveNo.API.Issue;


namespace GalveNo.GUI.Components
{
	public partial class Dashboard : UserControl
	{
		/// <summary>
		/// The branches are tested in order and the first match wins. Exact names are checked
		/// first, then name prefixes, so several controls can share one query: every block whose
		/// Name begins with "QG" opens the quality-gate query built for the current m_diffMode.
		/// Prefixes such as "CriticalRules" and "AddedCriticalRules" never collide, because
		/// StartsWith compares from the first character.
		/// </summary>
		void Metric_PointerPressed(object sender, PointerPressedEventArgs e)
		{
			// Prevent the propagation to the LiveChart series => if a series is hit, the grid is not displayed...
			e.Handled = true;

			// Stays empty when the sender is not a TextBlock or its Name matches no branch, and
			// that empty string is what reaches GotoGeneratedQuery.
			var query = "";
			// The "as" cast yields null for any other sender type, which skips the whole chain
			// below.
			var tb = sender as TextBlock;
			if(tb != null)
			{
				// Inline queries are built by concatenation, each piece ending in \r\n so the
				// generated text keeps one clause per line. The "...Diff" queries share one shape:
				// elements added or changed in the current build are concatenated with elements
				// removed from codeBase.OlderVersion(). For a removed element IsInNewerBuild() is
				// false, so Debt, DebtDiff, Issues and NewIssues are set to null instead of being
				// evaluated on an element that only exists in the older build.
				if (tb.Name == "LOC")
					query = $"from t in Types where !t.IsThirdParty \r\n" +
							"orderby t.NbLinesOfCode descending \r\n" +
							"select new {t,t.NbLinesOfCode}";
				else if (tb.Name == "LOCDiff")
					query = "let changedOrAdded = Application.CodeElements.Where(elem => elem.WasAdded() || (elem.IsCodeContainer ? elem.AsCodeContainer.CodeWasChanged() : false))\r\n" +
							"let removed        = codeBase.OlderVersion().Application.CodeElements.Where(elem => elem.WasRemoved())\r\n" +
							"from elem in changedOrAdded.Concat(removed)\r\n" +
							"let isInNewerBuild = elem.IsInNewerBuild()\r\n" +
							"select new {\r\n" +
							"   elem,\r\n" +
							"   Debt = isInNewerBuild ? elem.Debt() : null,\r\n" +
							"   DebtDiff = isInNewerBuild ? elem.DebtDiff() : null,\r\n" +
							"   Issues = isInNewerBuild ? elem.Issues() : null,\r\n" +
							"   NewIssues = isInNewerBuild ? elem.Issues().Where(i => i.WasAdded()) : null\r\n" +
							"}\r\n";
				else if (tb.Name == "EffortDiff")
					query = "let changedOrAdded = Application.Types.Where(t => t.WasAdded() || (t.IsCodeContainer ? t.AsCodeContainer.CodeWasChanged() : false))\r\n" +
							"let removed        = codeBase.OlderVersion().Application.Types.Where(t => t.WasRemoved())\r\n" +
							"from t in changedOrAdded.Concat(removed)\r\n" +
							"let effortToDevelopDiff = \r\n" +
							"   t.WasAdded()       ? t.EffortToDevelop() :\r\n" +
							"   t.CodeWasChanged() ? t.EffortToDevelop() - t.OlderVersion().EffortToDevelop() :\r\n" +
							"                       -t.EffortToDevelop() // Negative effort for types removed\r\n" +
							"\r\n" +
							"where effortToDevelopDiff.HasValue\r\n" +
							"select new { \r\n" +
							"   t, \r\n" +
							"   EffortToDevelop_ManDay = effortToDevelopDiff.ToManDay(),\r\n" +
							"   EffortToDevelop = context.DebtFormatter.ToManDayString(effortToDevelopDiff.Value)\r\n" +
							"}\r\n\r\n";
				else if (tb.Name == "Comment")
					query = "from m in Methods where !m.IsThirdParty \r\n" +
							"orderby m.NbLinesOfComment descending \r\n" +
							"select new {m,m.NbLinesOfComment,m.PercentageComment}";
				else if (tb.Name == "CommentPercent")
					query = "from m in Methods where !m.IsThirdParty \r\n" +
							"orderby m.NbLinesOfComment descending \r\n" +
							"select new {m,m.NbLinesOfComment,m.PercentageComment}";
				else if (tb.Name == "MaxComplexity")
					query = "from m in Methods where !m.IsThirdParty \r\n" +
							"orderby m.CyclomaticComplexity descending \r\n" +
							"select new {m,m.CyclomaticComplexity}";
				else if (tb.Name == "AverageComplexity")
					query = "from m in Methods where !m.IsThirdParty \r\n" +
							"orderby m.CyclomaticComplexity descending \r\n" +
							"select new {m,m.CyclomaticComplexity}";
				else if (tb.Name == "Debt" || tb.Name == "DebtDetails")
					query = "from t in Types where !t.IsThirdParty \r\n" +
							"orderby t.Debt().Value descending\r\n" +
							"select new {t,debt=t.Debt()}";
				else if (tb.Name == "TypesDiff")
					query = "let filterProc = new Predicate<IType>(t => t.IsGeneratedByCompiler)\r\n\r\n" +
							"let changedOrAdded = Application.Types.Where(t => !filterProc(t) && (t.WasAdded() || t.CodeWasChanged()))\r\n" +
							"let removed        = codeBase.OlderVersion().Application.Types.Where(t => !filterProc(t) && t.WasRemoved())\r\n" +
							"from t in changedOrAdded.Concat(removed)\r\n" +
							"let isInNewerBuild = t.IsInNewerBuild()\r\n" +
							"select new {\r\n" +
							"   t,\r\n" +
							"   Debt = isInNewerBuild ? t.AllDebt() : null,\r\n" +
							"   DebtDiff = isInNewerBuild ? t.AllDebtDiff() : null,\r\n" +
							"   Issues = isInNewerBuild ? t.AllIssues() : null,\r\n" +
							"   NewIssues = isInNewerBuild ? t.AllIssues().Where(i => i.WasAdded()) : null\r\n" +
							"}\r\n";
				else if (tb.Name == "Types")
					query = "from t in Types where !t.IsThirdParty \r\n" +
							"orderby t.NbLinesOfCode descending \r\n" +
							"select new {t,t.NbLinesOfCode}";
				else if (tb.Name == "ProjectsDiff")
					query = "let changedOrAdded = Application.Projects .Where(a => a.WasAdded() || a.CodeWasChanged())\r\n" +
							"let removed        = codeBase.OlderVersion().Application.Projects.Where(a => a.WasRemoved())\r\n" +
							"from a in changedOrAdded.Concat(removed)\r\n" +
							"let isInNewerBuild = a.IsInNewerBuild()\r\n" +
							"select new {\r\n" +
							"   a,\r\n" +
							"   Debt = isInNewerBuild ? a.AllDebt() : null,\r\n" +
							"   DebtDiff = isInNewerBuild ? a.AllDebtDiff() : null,\r\n" +
							"   Issues = isInNewerBuild ? a.AllIssues() : null,\r\n" +
							"   NewIssues = isInNewerBuild ? a.AllIssues().Where(i => i.WasAdded()) : null\r\n" +
							"}\r\n";
				else if (tb.Name == "Projects")
					query = "from p in Projects where !p.IsThirdParty \r\n" +
							"orderby p.NbLinesOfCode descending \r\n" +
							"select new {p,p.NbLinesOfCode}";
				else if (tb.Name == "NamespacesDiff")
					query = "let changedOrAdded = Application.Namespaces .Where(n => n.WasAdded() || n.CodeWasChanged())\r\n" +
							"let removed        = codeBase.OlderVersion().Application.Namespaces.Where(n => n.WasRemoved())\r\n" +
							"from n in changedOrAdded.Concat(removed)\r\n" +
							"let isInNewerBuild = n.IsInNewerBuild()\r\n" +
							"select new {\r\n" +
							"   n,\r\n" +
							"   Debt = isInNewerBuild ? n.AllDebt() : null,\r\n" +
							"   DebtDiff = isInNewerBuild ? n.AllDebtDiff() : null,\r\n" +
							"   Issues = isInNewerBuild ? n.AllIssues() : null,\r\n" +
							"   NewIssues = isInNewerBuild ? n.AllIssues().Where(i => i.WasAdded()) : null\r\n" +
							"}\r\n";
				else if (tb.Name == "Namespaces")
					query = "from n in Namespaces where !n.IsThirdParty \r\n" +
							"orderby n.NbLinesOfCode descending \r\n" +
							"select new {n,n.NbLinesOfCode}";
				else if (tb.Name == "MethodsDiff")
					query = "let filterProc = new Predicate<IMethod>(m => m.IsGeneratedByCompiler)\r\n\r\n" +
							"let changedOrAdded = Application.Methods.Where(m => !filterProc(m) && (m.WasAdded() || m.CodeWasChanged()))\r\n" +
							"let removed        = codeBase.OlderVersion().Application.Methods.Where(m => !filterProc(m) && m.WasRemoved())\r\n\r\n" +
							"from m in changedOrAdded.Concat(removed)\r\n" +
							"let isInNewerBuild = m.IsInNewerBuild()\r\n" +
							"select new {\r\n" +
							"   m,\r\n" +
							"   Debt = isInNewerBuild ? m.Debt() : null,\r\n" +
							"   DebtDiff = isInNewerBuild ? m.DebtDiff() : null,\r\n" +
							"   Issues = isInNewerBuild ? m.Issues() : null,\r\n" +
							"   NewIssues = isInNewerBuild ? m.Issues().Where(i => i.WasAdded()) : null\r\n" +
							"}\r\n";
				else if (tb.Name == "Methods")
					query = "from m in Methods where !m.IsThirdParty \r\n" +
							"orderby m.NbLinesOfCode descending \r\n" +
							"select new {m,m.NbLinesOfCode}";
				else if (tb.Name == "FieldsDiff")
					query = "let filterProc = new Predicate<IField>(f => \r\n" +
							"   !f.IsEnumValue && \r\n" +
							"   !f.ParentType.IsEnumeration &&\r\n" +
							"   !f.IsGeneratedByCompiler)\r\n\r\n" +
							"let changedOrAdded = Application.Fields.Where(f => filterProc(f) && (f.WasAdded() || f.VisibilityWasChanged()))\r\n" +
							"let removed        = codeBase.OlderVersion().Application.Fields.Where(f => filterProc(f) && (f.WasRemoved()))\r\n\r\n" +
							"from f in changedOrAdded.Concat(removed)\r\n" +
							"let isInNewerBuild = f.IsInNewerBuild()\r\n" +
							"select new {\r\n" +
							"   f,\r\n" +
							"   Debt = isInNewerBuild ? f.Debt() : null,\r\n" +
							"   DebtDiff = isInNewerBuild ? f.DebtDiff() : null,\r\n" +
							"   Issues = isInNewerBuild ? f.Issues() : null,\r\n" +
							"   NewIssues = isInNewerBuild ? f.Issues().Where(i => i.WasAdded()) : null\r\n" +
							"}\r\n\r\n";
				else if (tb.Name == "Fields")
					query = "from f in Fields where !f.IsThirdParty  select f";
				else if (tb.Name == "ThirdPartyDiff")
					query = "let newlyUsed      = ThirdParty.CodeElements.Where(e => e.IsUsedRecently())\r\n"+
							"let notUsedAnymore = codeBase.OlderVersion().ThirdParty.CodeElements.Where(e => e.IsNotUsedAnymore())\r\n"+
							"from elem in newlyUsed.Concat(notUsedAnymore)\r\n" +
							"select elem";
				else if (tb.Name == "ThirdPartyElements")
					query = "from m in Methods where m.IsThirdParty select m";
				else if (tb.Name.StartsWith("QG"))
					query = DashboardQueryGenerator.GetQueryToMatchQualityGates(m_diffMode);
				else if (tb.Name.StartsWith("CriticalRules"))
					query = DashboardQueryGenerator.GetQueryToMatchCriticalRulesViolated();
				else if (tb.Name.StartsWith("AddedCriticalRules"))
					query = DashboardQueryGenerator.GetQueryToMatchCriticalRulesNewlyViolated();
				else if (tb.Name.StartsWith("FixedCriticalRules"))
					query = DashboardQueryGenerator.GetQueryToMatchCriticalRulesNotViolatedAnymore();
				else if (tb.Name.StartsWith("ViolatedRules"))
					query = DashboardQueryGenerator.GetQueryToMatchRulesViolated();
				else if (tb.Name.StartsWith("AddedViolatedRules"))
					query = DashboardQueryGenerator.GetQueryToMatchRulesNewlyViolated();
				else if (tb.Name.StartsWith("FixedViolatedRules"))
					query = DashboardQueryGenerator.GetQueryToMatchRulesNotViolatedAnymore();
				else if (tb.Name.StartsWith("OkRules"))
					query = "// <Name>Non-violated rules</Name>\r\n" +
							"from r in Rules\r\n" +
							"where !r.IsViolated()\r\n" +
							"select new { \r\n" +
							"   r,\r\n" +
							"   Category = r.Category\r\n" +
							"}";
				else if (tb.Name.StartsWith("AllIssues"))
					query = DashboardQueryGenerator.GetQueryToMatchAllIssues(GroupIssuesBy.CodeElement);
				else if (tb.Name.StartsWith("AddedAllIssues"))
					query = DashboardQueryGenerator.GetQueryToMatchAllIssuesAdded(GroupIssuesBy.CodeElement);
				else if (tb.Name.StartsWith("FixedAllIssues"))
					query = DashboardQueryGenerator.GetQueryToMatchAllIssuesFixed(GroupIssuesBy.CodeElement);
				else if (tb.Name.StartsWith("BlockerIssues"))
					query = DashboardQueryGenerator.GetQueryToMatchIssues(Issue.Severity.Blocker, GroupIssuesBy.CodeElement);
				else if (tb.Name.StartsWith("AddedBlockerIssues"))
					query = DashboardQueryGenerator.GetQueryToMatchIssuesAdded(Issue.Severity.Blocker, GroupIssuesBy.CodeElement);
				else if (tb.Name.StartsWith("FixedBlockerIssues"))
					query = DashboardQueryGenerator.GetQueryToMatchIssuesFixed(Issue.Severity.Blocker, GroupIssuesBy.CodeElement);
				else if (tb.Name.StartsWith("CriticalIssues"))
					query = DashboardQueryGenerator.GetQueryToMatchIssues(Issue.Severity.Critical, GroupIssuesBy.CodeElement);
				else if (tb.Name.StartsWith("AddedCriticalIssues"))
					query = DashboardQueryGenerator.GetQueryToMatchIssuesAdded(Issue.Severity.Critical, GroupIssuesBy.CodeElement);
				else if (tb.Name.StartsWith("FixedCriticalIssues"))
					query = DashboardQueryGenerator.GetQueryToMatchIssuesFixed(Issue.Severity.Critical, GroupIssuesBy.CodeElement);
				else if (tb.Name.StartsWith("HighIssues"))
					query = DashboardQueryGenerator.GetQueryToMatchIssues(Issue.Severity.High, GroupIssuesBy.CodeElement);
				else if (tb.Name.StartsWith("AddedHighIssues"))
					query = DashboardQueryGenerator.GetQueryToMatchIssuesAdded(Issue.Severity.High, GroupIssuesBy.CodeElement);
				else if (tb.Name.StartsWith("FixedHighIssues"))
					query = DashboardQueryGenerator.GetQueryToMatchIssuesFixed(Issue.Severity.High, GroupIssuesBy.CodeElement);
				else if (tb.Name.StartsWith("MediumIssues"))
					query = DashboardQueryGenerator.GetQueryToMatchIssues(Issue.Severity.Medium, GroupIssuesBy.CodeElement);
				else if (tb.Name.StartsWith("AddedMediumlIssues"))
					query = DashboardQueryGenerator.GetQueryToMatchIssuesAdded(Issue.Severity.Medium, GroupIssuesBy.CodeElement);
				else if (tb.Name.StartsWith("FixedMediumIssues"))
					query = DashboardQueryGenerator.GetQueryToMatchIssuesFixed(Issue.Severity.Medium, GroupIssuesBy.CodeElement);
				else if (tb.Name.StartsWith("LowIssues"))
					query = DashboardQueryGenerator.GetQueryToMatchIssues(Issue.Severity.Low, GroupIssuesBy.CodeElement);
				else if (tb.Name.StartsWith("AddedLowIssues"))
					query = DashboardQueryGenerator.GetQueryToMatchIssuesAdded(Issue.Severity.Low, GroupIssuesBy.CodeElement);
				else if (tb.Name.StartsWith("FixedLowIssues"))
					query = DashboardQueryGenerator.GetQueryToMatchIssuesFixed(Issue.Severity.Low, GroupIssuesBy.CodeElement);
			}

			// The navigation happens even when query is still empty; what is done with the text is
			// up to the parent window.
			m_ParentWindow.GotoGeneratedQuery(query);
		}

		/// <summary>
		/// SUMMARY TEXTS
		/// </summary>
		internal static void GetSummaryDescriptionStringsFormatted(DashboardSummary summary, out IEnumerable<Inline> newer, out IEnumerable<Inline> older)
		{
			// The newer block is always produced, with sameProject false, so it shows the current
			// ProjectName rather than the "same project" wording.
			var newerList = new List<Inline>();
			// GetAnalysisResultDesc already ends with a LineBreak, so nothing extra is appended
			// here.
			newerList.AddRange(GetAnalysisResultDesc(summary, false, false));
			newer = newerList;

			// Without a comparison there is no baseline text at all: older is null, not an empty
			// sequence, and callers have to test for that.
			if (!summary.IsComparing)
			{
				older = null;
				return;
			}

			// The baseline list is built separately so its gray label comes before the shared
			// description layout.
			var olderList = new List<Inline>();
			// A gray "Baseline:" run, localized through Localization.Loc, heads the older block.
			olderList.Add(new Run(Localization.Loc("Baseline") + ":") { Foreground = Brushes.DarkGray });
			// When summary.IsSameProject is true the baseline shows the localized "SameProject"
			// text instead of repeating the name. IsBaseline true makes the date helpers read the
			// Base* fields of the summary.
			olderList.AddRange(GetAnalysisResultDesc(summary, summary.IsSameProject, IsBaseline: true));
			older = olderList;
		}

		/// <summary>
		/// Output order is project description, then date and version, then one closing LineBreak
		/// that separates this block from whatever follows.
		/// </summary>
		static IEnumerable<Inline> GetAnalysisResultDesc(DashboardSummary summary, bool sameProject, bool IsBaseline=false)
		{
			// A fresh list per call, so the newer and baseline blocks never share Inline
			// instances, which matters because an inline can be placed in only one text container.
			var inlineDesc = new List<Inline>();
			inlineDesc.AddRange(sameProject ? GetSameProjectDescription(summary) : GetSingleProjectDescription(summary, IsBaseline));
			var dateAndVersion = GetAnalysisDateAndNDependVersion(summary, IsBaseline);
			inlineDesc.AddRange(dateAndVersion);
			inlineDesc.Add(new LineBreak());

			return inlineDesc;
		}

		internal static IEnumerable<Inline> GetSingleProjectDescription(DashboardSummary summary, bool isBaseLine = false)
		{
			// finalRange is the optional trailing inline; its null state both shortens the trim
			// size below and is replaced by an empty Run in the result.
			Inline finalRange = null; 

			// The baseline block reads BaseProjectName; the current block reads ProjectName.
			var projectName = isBaseLine ? summary.BaseProjectName : summary.ProjectName;
			// With finalRange null the limit is 38 characters; a trailing inline would lower it to
			// 28 to leave room for it.
			var trimSize = finalRange != null ? 28 : 38;
			// Worked example: a 45-character name becomes its first 38 characters followed by the
			// single ellipsis character U+2026, giving 39 characters; names of 38 characters or
			// fewer are left unchanged.
			if (projectName.Length > trimSize) projectName = projectName.Substring(0, trimSize) + char.ConvertFromUtf32(8230);

			// Four inlines: gray italic label, bold name, the trailing inline or an empty Run, and
			// a LineBreak.
			return new Inline[]
			{
				new Run(Localization.Loc("ProjectName") + ": "){FontStyle = FontStyle.Italic, Foreground = Brushes.DarkGray},
				new Run(projectName) { FontWeight = FontWeight.Bold },
				finalRange ?? new Run(""),
				new LineBreak()
			};
		}

		/// <summary>
		/// Same shape as the single-project version, minus the name: one localized gray italic run,
		/// the trailing inline or an empty Run, and a LineBreak.
		/// </summary>
		internal static IEnumerable<Inline> GetSameProjectDescription(DashboardSummary summary)
		{
			Inline finalRange = null;

			return new Inline[]
			{
				new Run(Localization.Loc("SameProject")) { FontStyle = FontStyle.Italic, Foreground = Brushes.DarkGray },
				finalRange ?? new Run(""),
				new LineBreak()
			};
		}

		/// <summary>
		/// Date inlines come first, then two single-space runs, then the version inlines. Because
		/// the version part begins with its own LineBreak, the spaces end the date line and the
		/// version sits on the next line.
		/// </summary>
		static IEnumerable<Inline> GetAnalysisDateAndNDependVersion(DashboardSummary summary, bool isBaseline)
		{
			var result = new List<Inline>();
			result.AddRange(GetAnalysisDate(summary, isBaseline));
			result.Add(new Run(" "));
			result.Add(new Run(" "));
			result.AddRange(GetAnalyzedByNDependVersion(summary));

			return result;
		}

		/// <summary>
		/// Both branches return the same five inlines: label, bold date, a space, the "since when"
		/// text and the gray most-recent note. The baseline variant differs only in centering the
		/// date run on the text baseline.
		/// </summary>
		internal static IEnumerable<Inline> GetAnalysisDate(DashboardSummary summary, bool isBaseLine = false)
		{
            var sinceWhenRun = new Run("");

			// Each of the three strings is picked from the Base* member when isBaseLine is true,
			// otherwise from the current-analysis member.
			var dateDesc = isBaseLine ? summary.BaseAnalysisDateDesc : summary.AnalysisDateDesc;
			var mostRecentDesc = isBaseLine ? summary.BaseMostRecentDesc : summary.MostRecentDesc;
			var sinceWhenString = isBaseLine ? summary.BaseSinceWhenStringFormatted : summary.SinceWhenStringFormatted;
			// The "since when" run carries no styling, so it takes the surrounding text's default
			// look between the bold date and the gray note.
			sinceWhenRun = new Run(sinceWhenString);

			if (isBaseLine)
			{
                return new Inline[]
                {
                    new Run(Localization.Loc("AnalysisDate") + ": ") { FontStyle = FontStyle.Italic, Foreground = Brushes.DarkGray },
                    new Run(dateDesc) { FontWeight = FontWeight.Bold, BaselineAlignment = BaselineAlignment.Center },
                    new Run(" "),
                    sinceWhenRun,
                    new Run(mostRecentDesc) { Foreground = Brushes.DarkGray },
                };
            }

            return new Inline[]
            {
                new Run(Localization.Loc("AnalysisDate") + ": ") { FontStyle = FontStyle.Italic, Foreground = Brushes.DarkGray },
                new Run(dateDesc) { FontWeight = FontWeight.Bold },
                new Run(" "),
                sinceWhenRun,
                new Run(mostRecentDesc) { Foreground = Brushes.DarkGray },
            };
		}

		/// <summary>
		/// Produces a LineBreak, a gray italic "AnalyzedBy &lt;Product&gt; v" run, then a gray run
		/// with the version. For Product "P" and Version "2.1" the visible text reads
		/// "&lt;AnalyzedBy&gt; P v2.1", where &lt;AnalyzedBy&gt; is the localized label.
		/// </summary>
		static IEnumerable<Inline> GetAnalyzedByNDependVersion(DashboardSummary summary)
		{
			var result = new List<Inline>();
			result.Add(new LineBreak());
			// Product and version are split into two runs so only the label part is italic while
			// both stay gray.
			result.Add(new Run(Localization.Loc("AnalyzedBy") + " " + summary.Product + " v") { FontStyle = FontStyle.Italic, Foreground = Brushes.DarkGray });
			result.Add(new Run(summary.Version) { Foreground = Brushes.DarkGray });
			return result;
		}

		/// <summary>
		/// CODING SKILLS
		/// </summary>
		public void UpdateSkills(CodingSkills codingSkills)
		{
			// Each count is formatted through StringHelper.GetFormattedNumber before being shown,
			// so all four counters use the same number format.
			ImplSkill.Text = StringHelper.GetFormattedNumber(codingSkills.NbImplIssues);
			SafetySkill.Text = StringHelper.GetFormattedNumber(codingSkills.NbSafetyIssues);
			DesignSkill.Text = StringHelper.GetFormattedNumber(codingSkills.NbDesignIssues);
			DocSkill.Text = StringHelper.GetFormattedNumber(codingSkills.NbDocIssues);

			// The coverage counter and its advice label are only touched when coverage data is
			// available. Otherwise CoverageSkill keeps whatever text it already had, and the label
			// is neither shown nor hidden by this method.
			if (CCApplication.GetInstance().CoverageDataAvailable)
			{ 
				CoverageSkill.Text = StringHelper.GetFormattedNumber(codingSkills.NbCoverageIssues);
				// The label is made visible together with the counter so the advice never appears
				// without a coverage number.
				CoverageAdvicesLabel.IsVisible = true;
			}
		}

		void CodeDiff_PointerPressed(object sender, PointerPressedEventArgs e)
		{
			// Navigation is delegated to the parent window; no event state is inspected.
			m_ParentWindow.GotoCodeDiff();
		}

		void ImplSkill_PointerPressed(object sender, PointerPressedEventArgs e)
		{
			// Opens the implementation-skill view on the parent window, matching the ImplSkill
			// counter set in UpdateSkills.
			m_ParentWindow.GotoImplSkill();
		}

		void DocSkill_PointerPressed(object sender, PointerPressedEventArgs e)
		{
			// Opens the documentation-skill view, paired with the DocSkill counter.
			m_ParentWindow.GotoDocSkill();
		}

		void DesignSkill_PointerPressed(object sender, PointerPressedEventArgs e)
		{
			// Opens the design-skill view, paired with the DesignSkill counter.
			m_ParentWindow.GotoDesignSkill();
		}

		void CoverageSkill_PointerPressed(object sender, PointerPressedEventArgs e)
		{
			// Opens the coverage-skill view; the handler does not check whether coverage data was
			// available.
			m_ParentWindow.GotoCoverageSkill();
		}

		void SafetySkill_PointerPressed(object sender, PointerPressedEventArgs e)
		{
			// Opens the safety-skill view, paired with the SafetySkill counter.
			m_ParentWindow.GotoSafetySkill();
		}

		/// <summary>
		/// Grid-based form of the same summary: each row is a label and a value added through
		/// AddSummaryRow, with the current analysis in NewSummaryGrid and the baseline in
		/// OldSummaryGrid.
		/// </summary>
		void PopulateProjectDescription(DashboardData dashboardData)
		{
			var summary = dashboardData.DashboardSummary;
			// Both grids are cleared first so repeated calls replace the rows instead of stacking
			// them.
			NewSummaryGrid.Children.Clear();
			OldSummaryGrid.Children.Clear();

			// Rows 0 to 2 hold project name, analysis date joined with the "since when" text by a
			// space, and product with version.
			AddSummaryRow(NewSummaryGrid, 0, Localization.Loc("ProjectName") + " : ", summary.ProjectName, Brushes.DarkGray);
			AddSummaryRow(NewSummaryGrid, 1, Localization.Loc("AnalysisDate") + " : ", summary.AnalysisDateDesc + " " + summary.SinceWhenStringFormatted, Brushes.DarkGray);
			AddSummaryRow(NewSummaryGrid, 2, Localization.Loc("AnalyzedBy") + " : ", $" {summary.Product} v{summary.Version}", Brushes.DarkGray);

			// Only a comparison fills the baseline grid, using the Base* name and date fields.
			if (summary.IsComparing)
			{
				AddSummaryRow(OldSummaryGrid, 0, Localization.Loc("Baseline") + " : ", summary.BaseProjectName, Brushes.DarkGray);
				AddSummaryRow(OldSummaryGrid, 1, Localization.Loc("AnalysisDate") + " : ", summary.BaseAnalysisDateDesc + " " + summary.BaseSinceWhenStringFormatted, Brushes.DarkGray);
				AddSummaryRow(OldSummaryGrid, 2, Localization.Loc("AnalyzedBy") + " : ", $" {summary.Product} v{summary.Version}", Brushes.DarkGray);
			}
			else
			{
				// Without a baseline, the grid and its label are hidden instead of being left
				// empty.
				OldSummaryGrid.IsVisible = false;
				BaselineProjectInfoLabel.IsVisible = false;
			}
		}
	}
}
