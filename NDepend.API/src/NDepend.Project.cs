/*
 * Declares the project-level vocabulary: interfaces for settings storage and for a reference to an
 * externally hosted project analysis, plus enums for report sections, project settings, log
 * recurrence, path-variable access, temporary-project modes, report options, UML checks and report
 * format. Most flag enums pair single-bit members with named unions such as All, Default or the
 * Baseline groups, so callers combine and test members with bitwise operations. Several enums hold
 * aliases that share one value, which matters when converting between values and names.
 */
using System;
using NDepend;
using NDepend.Reflection;
using NDepend.Path;
using NDepend.Project;
using NDepend.Util;
using NDepend.Context;
using NDepend.Helpers;
using NDepend.Windows;

namespace NDepend
{
	namespace Project
	{
		public interface IScanyxProjectRef
		{
			string ProjectName { get; }
			string Perspective { get; }
			string ProjectAnalysisURL { get; }
			string ProjectConfigURL { get; }
			string AnalysisDate { get; }
			string PerspectiveId { get; }
			string AnalysisId { get; }
		}
		/// <summary>
		/// Exposes where settings live (Storage) alongside the file used for them, with read-only
		/// error texts for loading from and saving in that file.
		/// </summary>
		public interface ISettingsStorage
		{
			IFilePath SettingsFilePath { get; set; }
			SettingsStorage Storage { get; set; }
			string ErrorLoadingFromSettingsFile { get; }
			string ErrorSavingInSettingsFile { get; }
		}
		[Flags]
		public enum ReportSections : uint
		{
			ApplicationMetrics = 1,
			ProjectsMetrics = 2,
			TreemapMetricView = 4,
			ProjectsAbstractnessVSInstability = 8,
			ProjectsDependencies = 0x10,
			ProjectsDependencyGraph = 0x20,
			ProjectsDependencyMatrix = 0x40,
			ProjectsBuildOrder = 0x80,
			AnalysisLog = 0x100,
			/// <summary>
			/// QualityGates takes bit 16, above TrendCharts at bit 15, so All has to span 17 bits:
			/// 0x1_ffff sets bits 0 to 16 and so includes every member.
			/// </summary>
			QualityGates = 0x1_0000,
			CodeRules = 0x200,
			CodeQueries = 0x400,
			TypesMetrics = 0x800,
			TypesDependencies = 0x1000,
			PackagesMetrics = 0x2000,
			PackagesDependencies = 0x4000,
			TrendCharts = 0x8000,
			None = 0,
			All = 0x1_ffff,
			/// <summary>
			/// Default 0x1_af9b is QualityGates (0x1_0000) plus 0xaf9b, which sets every section
			/// except TreemapMetricView, ProjectsDependencyGraph, ProjectsDependencyMatrix,
			/// TypesDependencies and PackagesDependencies.
			/// </summary>
			Default = 0x1_af9b,
		}
		[Flags]
		public enum ProjectSettings : long
		{
			None = 0,
			/// <summary>
			/// AllSettings is -1, every bit of the long set, so it contains every listed flag and
			/// any added later.
			/// </summary>
			AllSettings = -1,
			CodeToAnalyze_ApplicationComponents = 1,
			CodeToAnalyze_ThirdPartyComponents = 2,
			CodeToAnalyze_DirectoriesPaths = 4,
			Name = 8,
			OutputDirectoryPath = 0x10,
			FilePath = 0x20,
			Report_KeepXmlFilesUsedToBuildReport = 0x40,
			Report_XslPath = 0x80,
			Report_Format = 0x100,
			Report_SectionsEnabled = 0x200,
			Report_OptionFlags = 0x400,
			WarningsDisabled = 0x800,
			/// <summary>
			/// Group mask: 0x3_e000 is the union of the five BaselineInUI_ flags, 0x2000 through
			/// 0x2_0000.
			/// </summary>
			BaselineInUI = 0x3_e000,
			BaselineInUI_ProjectMode = 0x2000,
			BaselineInUI_AnalysisMode = 0x4000,
			BaselineInUI_MadeNDaysAgo = 0x8000,
			BaselineInUI_OtherProjectFilePath = 0x1_0000,
			BaselineInUI_ParticularAnalysisResultFilePath = 0x2_0000,
			/// <summary>
			/// Group mask: 0x7c_0000 is the union of the five BaselineDuringAnalysis_ flags,
			/// 0x4_0000 through 0x40_0000.
			/// </summary>
			BaselineDuringAnalysis = 0x7c_0000,
			BaselineDuringAnalysis_ProjectMode = 0x4_0000,
			BaselineDuringAnalysis_AnalysisMode = 0x8_0000,
			BaselineDuringAnalysis_MadeNDaysAgo = 0x10_0000,
			BaselineDuringAnalysis_OtherProjectFilePath = 0x20_0000,
			BaselineDuringAnalysis_ParticularAnalysisResultFilePath = 0x40_0000,
			CodeQueryRawXml = 0x80_0000,
			Coverage_Settings = 0x100_0000,
			Coverage_FilesPaths = 0x200_0000,
			Coverage_Dir = 0x400_0000,
			Rebasing_FromPath = 0x800_0000,
			Rebasing_ToPath = 0x1000_0000,
			Trend_Settings = 0x2000_0000,
			Trend_StoreCustomDirectoryPath = 0x4000_0000,
			Trend_ChartsSettings = 0x8000_0000,
			PathVariables = 0x1_0000_0000,
			HistoricAnalysisResult_Settings = 0x2_0000_0000,
			HistoricAnalysisResult_CustomDirectoryPath = 0x4_0000_0000,
			RuleFilesRef_Activation = 0x8_0000_0000,
			RuleFilesRef_Paths = 0x10_0000_0000,
			ProjectRules_AreActive = 0x20_0000_0000,
			ExternalTools = 0x40_0000_0000,
			/// <summary>
			/// Members are not declared in bit order; ZipSourceFiles sits at 0x200_0000_0000
			/// between DebtSettingsStorage and UML_SectionsEnabled, so check every value for a free
			/// bit before adding one.
			/// </summary>
			ZipSourceFiles = 0x200_0000_0000,
			DebtSettings = 0x80_0000_0000,
			DebtSettingsStorage = 0x100_0000_0000,
			GraphFilesRef_Paths = 0x1000_0000_0000,
			UML_SectionsEnabled = 0x400_0000_0000,
			UML_FilesPaths = 0x800_0000_0000,
		}
		public enum SettingsStorage
		{
			/// <summary>
			/// Default and ProjectFile share 0, so they compare equal, a zero-initialised field
			/// means project-file storage, and converting 0 to a name can yield either one.
			/// </summary>
			Default = 0,
			ProjectFile = 0,
			SettingsFile = 1,
		}
		public enum LogRecurrence
		{
			/// <summary>
			/// Numbering starts at 1, so default(LogRecurrence) is 0 and matches no member; Default
			/// is an alias of Always.
			/// </summary>
			Always = 1,
			Never = 2,
			AtMostOnceADay = 3,
			AtMostOnceADayMondayToFriday = 4,
			AtMostOnceEveryTwoDays = 5,
			AtMostOnceAWeek = 6,
			AtMostOnceEveryTwoWeeks = 7,
			AtMostOnceAMonth = 8,
			Default = Always,
		}
		public enum PathVariableAccess
		{
			ReadOnly = 0,
			ReadWrite = 1,
		}
		public enum TemporaryProjectMode
		{
			/// <summary>
			/// None is implicitly 0, so an uninitialised value means no temporary mode.
			/// </summary>
			None,
			Temporary,
			TemporaryOlder,
			TemporaryNewer,
		}
		[Flags]
		public enum ReportOptionsFlags : ulong
		{
			None = 0,
			/// <summary>
			/// Shares 0 with None; the option bits start at 0x100, leaving the low byte unused.
			/// </summary>
			ValueUsedWhenNoOptionFlagsFoundInXML = 0x000,
			HideTierProjectsInGraph = 0x100,
			GraphLayoutDirectionTopToBottom = 0x200,
			HideTypesMetricsOnLargeApp = 0x400,
			HideTypesDependenciesOnLargeApp = 0x800,
			DontShowTooManyCodeRulesMatchedItems = 0x1000,
			HidePackagesMetricsOnLargeApp = 0x2000,
			HidePackagesDependenciesOnLargeApp = 0x4000,
			AllowBreakLongLine = 0x8000,
			CollapseCodeQueriesBodies = 0x10000,
			ShowRuleDescriptionIfAvailable = 0x2_0000,
			DontClusterAsmInGraph = 0x4_0000,
			/// <summary>
			/// Default 0x3_fc00 sets every bit from HideTypesMetricsOnLargeApp (0x400) to
			/// ShowRuleDescriptionIfAvailable (0x2_0000) and leaves out HideTierProjectsInGraph,
			/// GraphLayoutDirectionTopToBottom and DontClusterAsmInGraph.
			/// </summary>
			Default = 0x3_fc00,
		}
		[Flags]
		public enum UMLSections : uint
		{
			CheckMissingTypesInCode = 1,
			CheckMovedTypesInCode = 2,
			CheckMissingInheritencesInCode = 4,
			CheckMissingMethodsInCode = 8,
			CheckMissingFieldsInCode = 0x10,
			CheckMissingMethodsInUML = 0x20,
			CheckMissingFieldsInUML = 0x40,
			CheckMissingAssociationsInCode = 0x80,
			CheckMissingAssociationsInUML = 0x100,
			None = 0,
			/// <summary>
			/// 0x1ff sets all nine check bits, so All and Default are the same value.
			/// </summary>
			All = 0x1ff,
			Default = 0x1ff
		}
		public enum ReportFormat : uint
		{
			Standard = 0,
			/// <summary>
			/// Value 1 has no member; Default is an alias of Standard, 0.
			/// </summary>
			CustomXsl = 2,
			Default = Standard
		}
	}
}
