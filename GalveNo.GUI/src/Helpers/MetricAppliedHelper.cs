/*
 * Converts each MetricApplied value to and from several string forms: a display description, a
 * short metric name, a code-query keyword, a unit word and a documentation address. It also groups
 * metrics by the detail level they apply to and by kind, such as source-file, debt and coverage
 * metrics. Every method is a stateless switch, so calls can happen in any order. The only outside
 * state read is the programming language from CCApplication.GetInstance(), when namespace keywords
 * are built. Unknown input falls to a default that differs per method: NbILInst, None, "None",
 * "none" or "NbLinesOfCode".
 */
using System;
using System.Linq;
using GalveNo.API.Treemap;
using GalveNo.API.Analysis;
using GalveNo.CodeModel;

namespace GalveNo.Helpers{
	/// <summary>
	/// This class provider set of function useful to manipulate the MetricApplied Enum.
	/// </summary>
	public static class MetricAppliedHelper {
		// Display description

		public const string NbILInst             = "# $BinaryLanguageLong$ instructions";
        /// <summary>
        /// Each constant is both the text shown for a metric and, in GetEnumFromMetricDesc, the
        /// exact string matched back to its enum value. Editing a constant's text therefore changes
        /// what that parser accepts, and both switches stay in step only while each constant
        /// appears in both.
        /// </summary>
        public const string NbLinesOfCode        = "# lines of code (LOC)";
		public const string NbLinesOfComment     = "# lines of comment";
		public const string PercentageComment    = "Percentage Comment";
		/// <summary>
		/// The text "Maintainability" equals the enum member name, and GetMetricNameFromEnum
		/// returns this constant for that reason; changing the display text also changes the short
		/// name.
		/// </summary>
		public const string Maintainability      = "Maintainability";
		public const string CC                   = "Cyclomatic Complexity (CC)";
		/// <summary>
		/// The $BinaryLanguageLong$ and $BinaryLanguageShort$ tokens are part of the constant text
		/// itself. Because GetEnumFromMetricDesc compares whole strings, only a description that
		/// still carries these tokens verbatim parses back to ILCC or ILNestingDepth.
		/// </summary>
		public const string ILCC                 = "$BinaryLanguageLong$ Cyclomatic Complexity ($BinaryLanguageShort$CC)";
		public const string ILNestingDepth       = "$BinaryLanguageLong$ Nesting Depth";
		public const string NbMethods            = "# Methods";
		public const string NbFields             = "# Fields";
		public const string NbTypes              = "# Types";
		public const string NbNamespaces         = "# Namespaces";
		public const string NbOverloads          = "# Overloads";
		public const string NbParameters         = "# Parameters";
		public const string NbVariables          = "# Variables";
		public const string MethodLevel          = "Method Level";
		public const string TypeLevel            = "Type Level";
		public const string NamespaceLevel       = "Namespace Level";
		/// <summary>
		/// AssemblyLevel is shown as "Project Level"; GetEnumFromMetricDesc matches this text, not
		/// the member name, so "Assembly Level" would not parse to AssemblyLevel.
		/// </summary>
		public const string AssemblyLevel        = "Project Level";
		public const string SizeOfInst           = "Size of instance";
		public const string DepthOfInheritance   = "Depth of inheritance";
		public const string NbChildren           = "# Children";
		public const string NbInterfacesImplemented = "# interfaces implemented";
		/// <summary>
		/// The namespace coupling texts say "Namespaces" whatever the programming language, unlike
		/// GetMetricCQLKeywordFromEnum, which switches to package wording for Java.
		/// </summary>
		public const string NamespaceCe          = "# Namespaces used";
		public const string NamespaceCa          = "# Namespaces using me";
		public const string TypeCe               = "# Types used";
		public const string TypeCa               = "# Types using me";
		public const string MethodCe             = "# Methods called";
		public const string MethodCa             = "# Methods calling me";
		public const string FieldCa              = "# Methods accessing me";
		public const string ABT                  = "Association Between Types (ABT)";
		public const string TypeRank             = "Type Rank";
		public const string MethodRank           = "Method Rank";
		public const string LCOM                 = "Lack of Cohesion Of Methods (LCOM)";
		public const string LCOMHS               = "LCOM Henderson-Sellers (LCOMHS)";
		/// <summary>
		/// Abstractness and Instability have text equal to their member names, so the name and
		/// keyword methods return or match these constants directly; renaming the text changes all
		/// of those outputs at once.
		/// </summary>
		public const string Abstractness         = "Abstractness";
		public const string Instability          = "Instability";
		public const string DistFromMainSeq      = "Dist from main seq";
		public const string NormDistFromMainSeq  = "Normalized dist from main seq";
		public const string RelationalCohesion   = "Relational cohesion";
		/// <summary>
		/// AsmCa and AsmCe have their own texts, distinct from TypeCa and TypeCe, so description
		/// round trips keep the four apart even though their query keywords overlap.
		/// </summary>
		public const string AsmCa                = "Afferent coupling";
		public const string AsmCe                = "Efferent coupling";
		public const string PercentageCoverage   = "Percentage Coverage";
		public const string NbLinesOfCodeCovered = "# lines of code covered";
		public const string NbLinesOfCodeNotCovered= "# lines of code not covered";
		public const string PercentageBranchCoverage = "Percentage Branch Coverage";
		/// <summary>
		/// Debt's text equals its query keyword, which is why GetEnumFromMetricCQLKeyword can use
		/// this constant as a case label.
		/// </summary>
		public const string Debt                 = "Debt";
		public const string AnnualInterest       = "Annual Interest";
		public const string BreakingPoint        = "Breaking Point";
		public const string AnnualInterestPercent= "Annual Interest Percent";

		/// <summary>
		/// Parses a display description by exact, case-sensitive comparison against the constants
		/// above. Any other string falls to the default and yields NbILInst. That includes a null,
		/// an empty string, a description with its tokens replaced, and the "None" returned by
		/// GetMetricDescFromEnum. Example: "# lines of code (LOC)" gives NbLinesOfCode, but "#
		/// lines of code" gives NbILInst.
		/// </summary>
		public static MetricApplied GetEnumFromMetricDesc(string s){
			switch (s){
				case NbILInst			    : return MetricApplied.NbILInst;
                case NbLinesOfCode          : return MetricApplied.NbLinesOfCode;
				case NbLinesOfComment		: return MetricApplied.NbLinesOfComment;				
				case PercentageComment	    : return MetricApplied.PercentageComment;
				case CC						: return MetricApplied.CC;
				case Maintainability  		: return MetricApplied.Maintainability;
				case ILCC					: return MetricApplied.ILCC;				
				case ILNestingDepth		    : return MetricApplied.ILNestingDepth;				
				case NbMethods				: return MetricApplied.NbMethods;
				case NbFields				: return MetricApplied.NbFields;
				case NbTypes				: return MetricApplied.NbTypes;
				case NbNamespaces			: return MetricApplied.NbNamespaces;
				case NbOverloads			: return MetricApplied.NbOverloads;
				case NbParameters			: return MetricApplied.NbParameters;
				case NbVariables			: return MetricApplied.NbVariables;
				case MethodLevel			: return MetricApplied.MethodLevel;
				case TypeLevel				: return MetricApplied.TypeLevel;
				case NamespaceLevel		    : return MetricApplied.NamespaceLevel;				
				case AssemblyLevel			: return MetricApplied.AssemblyLevel;
				case SizeOfInst			    : return MetricApplied.SizeOfInst;				
                case DepthOfInheritance     : return MetricApplied.DepthOfInheritance;
				case NbChildren				: return MetricApplied.NbChildren;
				case NbInterfacesImplemented: return MetricApplied.NbInterfacesImplemented;
				case NamespaceCe	        : return MetricApplied.NamespaceCe;				
				case NamespaceCa	        : return MetricApplied.NamespaceCa;				
				case TypeCe					: return MetricApplied.TypeCe;
				case TypeCa					: return MetricApplied.TypeCa;
				case MethodCe				: return MetricApplied.MethodCe;
				case MethodCa				: return MetricApplied.MethodCa;
				case FieldCa				: return MetricApplied.FieldCa;
				case ABT				    : return MetricApplied.ABT;				
				case TypeRank				: return MetricApplied.TypeRank;
				case MethodRank             : return MetricApplied.MethodRank;				
				case LCOM					: return MetricApplied.LCOM;				
				case LCOMHS					: return MetricApplied.LCOMHS;
				case Abstractness			: return MetricApplied.Abstractness;
				case Instability			: return MetricApplied.Instability;
				case DistFromMainSeq        : return MetricApplied.DistFromMainSeq;				
				case NormDistFromMainSeq	: return MetricApplied.NormDistFromMainSeq;				
				case RelationalCohesion 	: return MetricApplied.RelationalCohesion;
				case AsmCa					: return MetricApplied.AsmCa;
				case AsmCe					: return MetricApplied.AsmCe;
				case PercentageCoverage	    : return MetricApplied.PercentageCoverage;				
				case NbLinesOfCodeCovered 	: return MetricApplied.NbLinesOfCodeCovered;
				case NbLinesOfCodeNotCovered: return MetricApplied.NbLinesOfCodeNotCovered;
				case PercentageBranchCoverage: return MetricApplied.PercentageBranchCoverage;
				case Debt 					: return MetricApplied.Debt;
				case AnnualInterest 		: return MetricApplied.AnnualInterest;
				case BreakingPoint 		    : return MetricApplied.BreakingPoint;
                case AnnualInterestPercent  : return MetricApplied.AnnualInterestPercent;
				// Unmatched text is mapped to a real metric rather than to None, so from the
				// result alone a caller cannot tell unknown input from the NbILInst description.
				default: return MetricApplied.NbILInst;
			}
		}
		
		/// <summary>
		/// Returns the display constant for each listed metric, the same constants
		/// GetEnumFromMetricDesc matches, so listed values survive a round trip. Values with no
		/// case here reach the default and come back as "None". These include None itself and
		/// NbTypesInScopeImpactingMe.
		/// </summary>
		public static string GetMetricDescFromEnum(MetricApplied d){
			switch (d){
				case MetricApplied.NbILInst             : return NbILInst;
                case MetricApplied.NbLinesOfCode        : return NbLinesOfCode;
                case MetricApplied.NbLinesOfComment     : return NbLinesOfComment;
				case MetricApplied.PercentageComment    : return PercentageComment;
				case MetricApplied.CC				    : return CC;
				case MetricApplied.Maintainability  	: return Maintainability;
				case MetricApplied.ILCC				    : return ILCC;
				case MetricApplied.ILNestingDepth	    : return ILNestingDepth;
				case MetricApplied.NbMethods		    : return NbMethods;
				case MetricApplied.NbFields			    : return NbFields;
				case MetricApplied.NbTypes			    : return NbTypes;
				case MetricApplied.NbNamespaces		    : return NbNamespaces;
				case MetricApplied.NbOverloads		    : return NbOverloads;
				case MetricApplied.NbParameters		    : return NbParameters;
				case MetricApplied.NbVariables		    : return NbVariables;
				case MetricApplied.MethodLevel		    : return MethodLevel;
				case MetricApplied.TypeLevel		    : return TypeLevel;
				case MetricApplied.NamespaceLevel	    : return NamespaceLevel;
				case MetricApplied.AssemblyLevel		: return AssemblyLevel;
				case MetricApplied.SizeOfInst		    : return SizeOfInst;
                case MetricApplied.DepthOfInheritance   : return DepthOfInheritance;
				case MetricApplied.NbChildren			: return NbChildren;
				case MetricApplied.NbInterfacesImplemented: return NbInterfacesImplemented;
				case MetricApplied.NamespaceCe	        : return NamespaceCe;
				case MetricApplied.NamespaceCa	        : return NamespaceCa;
				case MetricApplied.TypeCe			    : return TypeCe;
				case MetricApplied.TypeCa			    : return TypeCa;
				case MetricApplied.MethodCe			    : return MethodCe;
				case MetricApplied.MethodCa			    : return MethodCa;
				case MetricApplied.FieldCa			    : return FieldCa;
				case MetricApplied.ABT				    : return ABT;
				case MetricApplied.TypeRank			    : return TypeRank;
				case MetricApplied.MethodRank           : return MethodRank;
				case MetricApplied.LCOM				    : return LCOM;
				case MetricApplied.LCOMHS			    : return LCOMHS;
				case MetricApplied.Abstractness		    : return Abstractness;
				case MetricApplied.Instability		    : return Instability;
				case MetricApplied.DistFromMainSeq	    : return DistFromMainSeq;
				case MetricApplied.NormDistFromMainSeq	: return NormDistFromMainSeq;
				case MetricApplied.RelationalCohesion 	: return RelationalCohesion;
				case MetricApplied.AsmCa				: return AsmCa;
				case MetricApplied.AsmCe				: return AsmCe;
				case MetricApplied.PercentageCoverage	: return PercentageCoverage;
				case MetricApplied.NbLinesOfCodeCovered	: return NbLinesOfCodeCovered;
				case MetricApplied.NbLinesOfCodeNotCovered: return NbLinesOfCodeNotCovered;
				case MetricApplied.PercentageBranchCoverage: return PercentageBranchCoverage;
                case MetricApplied.Debt					: return Debt;
				case MetricApplied.AnnualInterest		: return AnnualInterest;
                case MetricApplied.BreakingPoint        : return BreakingPoint;
                case MetricApplied.AnnualInterestPercent: return AnnualInterestPercent;
                default:
                    // Debug.Assert is only compiled into DEBUG builds, where any unlisted value
                    // other than None triggers an assertion failure. In release builds every
                    // unlisted value quietly returns "None".
                    System.Diagnostics.Debug.Assert(d == MetricApplied.None, "d == MetricApplied.None");
                    return "None";
			}
		}
		
		/// <summary>
		/// Extension method, so it can be called as metric.GetMetricNameFromEnum(). It mostly
		/// returns the enum member name as a literal, which is not always the query keyword. For
		/// example, NbILInst gives "NbILInst" here but "NbILInstructions" from
		/// GetMetricCQLKeywordFromEnum, and CC gives "CC" here but "CyclomaticComplexity" there.
		/// </summary>
		public static string GetMetricNameFromEnum(this MetricApplied m){
			switch (m){
				case MetricApplied.NbILInst	                : return "NbILInst";
				case MetricApplied.NbLinesOfCode			: return "NbLinesOfCode";
				case MetricApplied.NbLinesOfComment 		: return "NbLinesOfComment";
				case MetricApplied.PercentageComment		: return "PercentageComment";
				case MetricApplied.CC						: return "CC";
				// Returns the display constant, whose text is identical to the member name, so the
				// result matches the other literal names in form.
				case MetricApplied.Maintainability  		: return Maintainability;
				case MetricApplied.ILCC						: return "ILCC";
				case MetricApplied.ILNestingDepth			: return "ILNestingDepth";
				case MetricApplied.NbMethods				: return "NbMethods";
				case MetricApplied.NbFields					: return "NbFields";
				case MetricApplied.NbTypes					: return "NbTypes";
				case MetricApplied.NbNamespaces				: return "NbNamespaces";
				case MetricApplied.NbOverloads				: return "NbOverloads";
				case MetricApplied.NbParameters				: return "NbParameters";
				case MetricApplied.NbVariables				: return "NbVariables";
				case MetricApplied.MethodLevel				: return "MethodLevel";
				case MetricApplied.TypeLevel				: return "TypeLevel";
				case MetricApplied.NamespaceLevel			: return "NamespaceLevel";
				case MetricApplied.AssemblyLevel			: return "AssemblyLevel";
				case MetricApplied.SizeOfInst				: return "SizeOfInst";
				case MetricApplied.DepthOfInheritance		: return "DepthOfInheritance";
				case MetricApplied.NbChildren				: return "NbChildren";
				case MetricApplied.NbInterfacesImplemented  : return "NbInterfacesImplemented";
				case MetricApplied.NamespaceCe	            : return "NamespaceCe";
				case MetricApplied.NamespaceCa	            : return "NamespaceCa";
				case MetricApplied.TypeCe					: return "TypeCe";
				case MetricApplied.TypeCa					: return "TypeCa";
				case MetricApplied.MethodCe					: return "MethodCe";
				case MetricApplied.MethodCa					: return "MethodCa";
				case MetricApplied.FieldCa					: return "FieldCa";
				case MetricApplied.ABT						: return "ABT";
				case MetricApplied.TypeRank					: return "TypeRank";
				case MetricApplied.MethodRank               : return "MethodRank";
				case MetricApplied.LCOM						: return "LCOM";
				case MetricApplied.LCOMHS					: return "LCOMHS";
                // Abstractness and Instability also come from constants whose text equals the
                // member name.
                case MetricApplied.Abstractness             : return Abstractness;
                case MetricApplied.Instability              : return Instability;
				case MetricApplied.DistFromMainSeq			: return "DistFromMainSeq";
				case MetricApplied.NormDistFromMainSeq		: return "NormDistFromMainSeq";
				case MetricApplied.RelationalCohesion 		: return "RelationalCohesion";
				case MetricApplied.AsmCa				    : return "AsmCa";
				case MetricApplied.AsmCe				    : return "AsmCe";
				case MetricApplied.PercentageCoverage	    : return "PercentageCoverage";
				case MetricApplied.NbLinesOfCodeCovered	    : return "NbLinesOfCodeCovered";
				case MetricApplied.NbLinesOfCodeNotCovered  : return "NbLinesOfCodeNotCovered";
				case MetricApplied.PercentageBranchCoverage : return "PercentageBranchCoverage";
                case MetricApplied.Debt                     : return "Debt";
				case MetricApplied.AnnualInterest 		    : return "AnnualInterest";
				case MetricApplied.BreakingPoint 		    : return "BreakingPoint";
				case MetricApplied.AnnualInterestPercent 	: return "AnnualInterestPercent";
				default:
				// Same default as GetMetricDescFromEnum: a debug assertion for unlisted values
				// other than None, and "None" in every build.
				System.Diagnostics.Debug.Assert(m == MetricApplied.None, "m == MetricApplied.None");
				return "None";
			}
		}
		
		/// <summary>
		/// Parses a query keyword by exact, case-sensitive match, returning None for anything
		/// unlisted, including null. Only the strings listed match. For instance, "NbTypesUsed",
		/// "NbTypesUsingMe" and "MaintainabilityIndex", which GetMetricCQLKeywordFromEnum emits,
		/// are not listed and parse to None. Meanwhile "TypeCe" and "TypeCa" parse here although
		/// that method never emits them. Check both methods when changing either one.
		/// </summary>
		public static MetricApplied GetEnumFromMetricCQLKeyword(string s){
			switch (s){
				case "NbILInstructions"       : return MetricApplied.NbILInst;
				case "NbLinesOfCode"          : return MetricApplied.NbLinesOfCode;
				case "NbLinesOfComment"       : return MetricApplied.NbLinesOfComment;
				case "PercentageComment"      : return MetricApplied.PercentageComment;
				// This keyword differs from the short name "CC" returned by GetMetricNameFromEnum,
				// so short names cannot be passed here for every metric.
				case "CyclomaticComplexity"   : return MetricApplied.CC;
				case "ILCyclomaticComplexity" : return MetricApplied.ILCC;
				case "ILNestingDepth"         : return MetricApplied.ILNestingDepth;
				case "NbMethods"              : return MetricApplied.NbMethods;
				case "NbFields"               : return MetricApplied.NbFields;
				case "NbTypes"                : return MetricApplied.NbTypes;
				case "NbNamespaces"           : return MetricApplied.NbNamespaces;
				case "NbOverloads"            : return MetricApplied.NbOverloads;
				case "NbParameters"           : return MetricApplied.NbParameters;
				case "NbVariables"            : return MetricApplied.NbVariables;
				case "MethodLevel"            : return MetricApplied.MethodLevel;
				case "TypeLevel"              : return MetricApplied.TypeLevel;
				case "NamespaceLevel"         : return MetricApplied.NamespaceLevel;
				case "AssemblyLevel"          : return MetricApplied.AssemblyLevel;
				case "SizeOfInst"             : return MetricApplied.SizeOfInst;
				case "DepthOfInheritance"     : return MetricApplied.DepthOfInheritance;
				case "NbChildren"             : return MetricApplied.NbChildren;
				case "NbInterfacesImplemented": return MetricApplied.NbInterfacesImplemented;
				case "NamespaceCe"            : return MetricApplied.NamespaceCe;
				case "NamespaceCa"	          : return MetricApplied.NamespaceCa;
				case "TypeCe"	              : return MetricApplied.TypeCe;
				case "TypeCa"	              : return MetricApplied.TypeCa;
				case "MethodCe"               : return MetricApplied.MethodCe;
				case "MethodCa"               : return MetricApplied.MethodCa;
				case "FieldCa"                : return MetricApplied.FieldCa;
				case "ABT"                    : return MetricApplied.ABT;
				case "TypeRank"               : return MetricApplied.TypeRank;
				case "MethodRank"             : return MetricApplied.MethodRank;
				case "LCOM"                   : return MetricApplied.LCOM;
				case "LCOMHS"                 : return MetricApplied.LCOMHS;
                // Abstractness, Instability and Debt are matched through their display constants,
                // whose text equals the keyword string.
                case Abstractness             : return MetricApplied.Abstractness;
                case Instability              : return MetricApplied.Instability;
				case "DistFromMainSeq"        : return MetricApplied.DistFromMainSeq;
				case "NormDistFromMainSeq"    : return MetricApplied.NormDistFromMainSeq;
				case "RelationalCohesion"     : return MetricApplied.RelationalCohesion;
				case "AsmCa"			      : return MetricApplied.AsmCa;
				case "AsmCe"			      : return MetricApplied.AsmCe;
				case "PercentageCoverage"     : return MetricApplied.PercentageCoverage;
				case "NbLinesOfCodeCovered"   : return MetricApplied.NbLinesOfCodeCovered;
				case "NbLinesOfCodeNotCovered": return MetricApplied.NbLinesOfCodeNotCovered;
				case "PercentageBranchCoverage": return MetricApplied.PercentageBranchCoverage;
                case Debt                     : return MetricApplied.Debt;
				case "AnnualInterest"         : return MetricApplied.AnnualInterest;
				case "BreakingPoint"          : return MetricApplied.BreakingPoint;
				case "AnnualInterestPercent"  : return MetricApplied.AnnualInterestPercent;
				// Unlike GetEnumFromMetricDesc, unmatched input yields None here, so callers can
				// detect an unknown keyword.
				default: return MetricApplied.None;
			}
		}
		
		/// <summary>
		/// Builds the query keyword for a metric. Most keywords are fixed literals. The three
		/// namespace-related ones depend on the programming language read at call time, so the same
		/// value can give different text if that setting changes between calls. Unlisted values,
		/// None included, fall to the default and get "NbLinesOfCode", a usable keyword rather than
		/// a marker string.
		/// </summary>
		public static string GetMetricCQLKeywordFromEnum(MetricApplied metricApplied){
			switch (metricApplied){
				case MetricApplied.NbILInst             : return "NbILInstructions";
				case MetricApplied.NbLinesOfCode        : return "NbLinesOfCode";
				case MetricApplied.NbLinesOfComment     : return "NbLinesOfComment";
				case MetricApplied.PercentageComment    : return "PercentageComment";
				case MetricApplied.CC                   : return "CyclomaticComplexity";
				case MetricApplied.Maintainability      : return "MaintainabilityIndex";
				case MetricApplied.ILCC                 : return "ILCyclomaticComplexity";
				case MetricApplied.ILNestingDepth       : return "ILNestingDepth";
				case MetricApplied.NbMethods            : return "NbMethods";
				case MetricApplied.NbFields             : return "NbFields";
				case MetricApplied.NbTypes              : return "NbTypes";
				// For Java the namespace count is expressed with package wording ("NbPackages"),
				// otherwise "NbNamespaces". The language is read on every call, not cached.
				case MetricApplied.NbNamespaces         : return (CCApplication.GetInstance().Programminglanguage == Programminglanguage.Java ? "NbPackages" : "NbNamespaces");
				case MetricApplied.NbOverloads          : return "NbOverloads";
				case MetricApplied.NbParameters         : return "NbParameters";
				case MetricApplied.NbVariables          : return "NbVariables";
				case MetricApplied.MethodLevel          : return "MethodLevel";
				case MetricApplied.TypeLevel            : return "TypeLevel";
				case MetricApplied.NamespaceLevel       : return "NamespaceLevel";
				case MetricApplied.AssemblyLevel        : return "AssemblyLevel";
				case MetricApplied.SizeOfInst           : return "SizeOfInst";
				case MetricApplied.DepthOfInheritance   : return "DepthOfInheritance";
				case MetricApplied.NbChildren           : return "NbChildren";
				case MetricApplied.NbInterfacesImplemented: return "NbInterfacesImplemented";
				// The same language test picks between package and namespace wording for outgoing
				// and incoming namespace coupling.
				case MetricApplied.NamespaceCe          : return (CCApplication.GetInstance().Programminglanguage == Programminglanguage.Java ? "NbPackagesUsed" : "NbNamespacesUsed");
				case MetricApplied.NamespaceCa			: return (CCApplication.GetInstance().Programminglanguage == Programminglanguage.Java ? "NbPackagesUsingMe" : "NbNamespacesUsingMe");
				// Coupling metrics use descriptive keywords rather than member names; for example,
				// TypeCe becomes "NbTypesUsed" and MethodCa becomes "NbMethodsCallingMe".
				case MetricApplied.TypeCe               : return "NbTypesUsed";
				case MetricApplied.TypeCa               : return "NbTypesUsingMe";
				case MetricApplied.MethodCe             : return "NbMethodsCalled";
				case MetricApplied.MethodCa				: return "NbMethodsCallingMe";
				// FieldCa's keyword says "UsingMe", while its display text says "accessing me";
				// the keyword follows the query vocabulary, not the description.
				case MetricApplied.FieldCa              : return "NbMethodsUsingMe";
				case MetricApplied.ABT                  : return "ABT";
				case MetricApplied.TypeRank             : return "TypeRank";
				case MetricApplied.MethodRank           : return "MethodRank";
				case MetricApplied.LCOM                 : return "LCOM";
				case MetricApplied.LCOMHS               : return "LCOMHS";
				case MetricApplied.Abstractness         : return Abstractness;
				case MetricApplied.Instability          : return Instability;
				case MetricApplied.DistFromMainSeq      : return "DistFromMainSeq";
				case MetricApplied.NormDistFromMainSeq  : return "NormDistFromMainSeq";
				case MetricApplied.RelationalCohesion   : return "RelationalCohesion";
				// AsmCa and AsmCe return the same keywords as TypeCa and TypeCe, in this order.
				// Parsing these keywords with GetEnumFromMetricCQLKeyword gives TypeCa and TypeCe
				// back, not AsmCa or AsmCe.
				case MetricApplied.AsmCa                : return "NbTypesUsingMe";
				case MetricApplied.AsmCe                : return "NbTypesUsed";
				// The Project level of the code search counts the projects it uses or is used by.
				case MetricApplied.NbTypesInScopeImpactingMe: return "ProjectsUsed.Count()";
				case MetricApplied.NbTypesInScopeIMayImpact : return "ProjectsUsingMe.Count()";
				case MetricApplied.PercentageCoverage   : return "PercentageCoverage";
				case MetricApplied.NbLinesOfCodeCovered : return "NbLinesOfCodeCovered";
				case MetricApplied.NbLinesOfCodeNotCovered: return "NbLinesOfCodeNotCovered";
				case MetricApplied.PercentageBranchCoverage: return "PercentageBranchCoverage";
                case MetricApplied.Debt                 : return "Debt";
				case MetricApplied.AnnualInterest       : return "AnnualInterest";
				case MetricApplied.BreakingPoint        : return "BreakingPoint";
				case MetricApplied.AnnualInterestPercent: return "AnnualInterestPercent";
                // Any metric without a case, including None, is given the lines-of-code keyword.
                default: return "NbLinesOfCode";
			}
		}

		/// <summary>
		/// Returns the singular unit word for a metric's value. Percentages give "%", dimensionless
		/// values "unit", and size "byte". The four debt metrics give an empty string. The unit for
		/// NbILInst keeps the $BinaryLanguageShort$ token in its text, like the matching display
		/// constant. For None the result is lowercase "none", unlike the "None" returned by the
		/// name and description methods.
		/// </summary>
		public static string GetMetricUnitSingulier(MetricApplied d){
			switch (d){
				case MetricApplied.NbILInst             : return "$BinaryLanguageShort$ instruction";
				case MetricApplied.NbLinesOfCode        : return "line";
				case MetricApplied.NbLinesOfComment     : return "line";
				case MetricApplied.PercentageComment    : return "%";
				case MetricApplied.CC                   : return "unit";
				case MetricApplied.Maintainability  	: return "unit";
				case MetricApplied.ILCC                 : return "unit";
				case MetricApplied.ILNestingDepth       : return "scope";
				case MetricApplied.NbMethods            : return "method";
				case MetricApplied.NbFields             : return "field";
				case MetricApplied.NbTypes              : return "type";
				case MetricApplied.NbNamespaces         : return "namespace";
				case MetricApplied.NbOverloads          : return "overload";
				case MetricApplied.NbParameters         : return "parameter";
				case MetricApplied.NbVariables          : return "variable";
				case MetricApplied.MethodLevel          : return "unit";
				case MetricApplied.TypeLevel            : return "unit";
				case MetricApplied.NamespaceLevel       : return "unit";
				case MetricApplied.AssemblyLevel        : return "unit";
				case MetricApplied.SizeOfInst           : return "byte";
				case MetricApplied.DepthOfInheritance   : return "unit";
				case MetricApplied.NbChildren           : return "child";
				case MetricApplied.NbInterfacesImplemented: return "interface";
				case MetricApplied.NamespaceCe          : return "namespace";
				case MetricApplied.NamespaceCa          : return "namespace";
				case MetricApplied.TypeCe               : return "type";
				case MetricApplied.TypeCa               : return "type";
				case MetricApplied.MethodCe             : return "method";
				case MetricApplied.MethodCa             : return "method";
				case MetricApplied.FieldCa              : return "method";
				case MetricApplied.ABT                  : return "unit";
				case MetricApplied.TypeRank				: return "unit";
				case MetricApplied.MethodRank			: return "unit";
				case MetricApplied.LCOM                 : return "unit";
				case MetricApplied.LCOMHS               : return "unit";
				case MetricApplied.Abstractness         : return "unit";
				case MetricApplied.Instability          : return "unit";
				case MetricApplied.DistFromMainSeq      : return "unit";
				case MetricApplied.NormDistFromMainSeq  : return "unit";
				case MetricApplied.RelationalCohesion   : return "unit";
				case MetricApplied.AsmCa                : return "unit";
				case MetricApplied.AsmCe                : return "unit";
				case MetricApplied.PercentageCoverage	: return "%";
				case MetricApplied.NbLinesOfCodeCovered : return "line";
				case MetricApplied.NbLinesOfCodeNotCovered: return "line";
				case MetricApplied.PercentageBranchCoverage: return "%";
                // The debt metrics carry no unit word here, so their result is the empty string
                // rather than a word.
                case MetricApplied.Debt					: return "";
				case MetricApplied.AnnualInterest		: return "";
                case MetricApplied.BreakingPoint        : return "";
                case MetricApplied.AnnualInterestPercent: return "";
				default:
					System.Diagnostics.Debug.Assert(d == MetricApplied.None, "d == MetricApplied.None");
                    // Unlisted values other than None assert in debug builds; in every build the
                    // result is "none".
                    return "none";
			}
		}
		
		/// <summary>
		/// Derives the plural unit by appending "s" to the singular form, except for "%", which is
		/// returned unchanged. Examples traced through the code: NbLinesOfCode gives "line" then
		/// "lines", SizeOfInst gives "bytes", and PercentageCoverage stays "%". The singular lookup
		/// runs a second time on the else branch and returns the same value as the first call.
		/// </summary>
		public static string GetMetricUnitPlurial(MetricApplied d){
			string metricUnit = GetMetricUnitSingulier(d);
			if (metricUnit == "%")
				return metricUnit;
			else return GetMetricUnitSingulier(d) + "s";
		}

        /// <summary>
        /// Tells whether a metric can be shown at a given detail level. The outer switch picks the
        /// level, and the inner switch lists the metrics allowed there; a match returns true at
        /// once. An inner miss breaks to the shared false, and so does any detail level without a
        /// case. Example: Type with LCOM is true, and Namespace with LCOM is false.
        /// </summary>
        public static bool IsDetailLevelAndMetricAppliedCompatible(DetailLevel detailLevel, MetricApplied metricApplied){
			switch (detailLevel){
				// Besides the size and count metrics, the Assembly level takes the package-style
				// metrics: abstractness, instability, distance from the main sequence, relational
				// cohesion and assembly coupling. Of the level metrics it accepts only
				// AssemblyLevel.
				case DetailLevel.Assembly: 
					switch (metricApplied){
						case MetricApplied.NbILInst:
						case MetricApplied.NbLinesOfCode:
						case MetricApplied.NbLinesOfComment:
						case MetricApplied.PercentageComment:
						case MetricApplied.NbMethods:
						case MetricApplied.NbFields:
						case MetricApplied.NbTypes:
						case MetricApplied.NbNamespaces:
						case MetricApplied.AssemblyLevel:
						case MetricApplied.Abstractness:
						case MetricApplied.Instability:
						case MetricApplied.DistFromMainSeq:
						case MetricApplied.NormDistFromMainSeq:
						case MetricApplied.RelationalCohesion:
						case MetricApplied.AsmCa:
						case MetricApplied.AsmCe:
						case MetricApplied.PercentageCoverage:
						case MetricApplied.NbLinesOfCodeCovered:
						case MetricApplied.NbLinesOfCodeNotCovered: return true;
					}
					// Reaching this break means the inner switch matched nothing, so control goes
					// on to the final return false.
					break;
				// The Namespace level accepts NamespaceLevel and namespace coupling but no
				// complexity, cohesion or type and method coupling metrics.
				case DetailLevel.Namespace: 
					switch (metricApplied){
						case MetricApplied.NbILInst:
						case MetricApplied.NbLinesOfCode:
						case MetricApplied.NbLinesOfComment:
						case MetricApplied.PercentageComment:
						case MetricApplied.NbMethods:
						case MetricApplied.NbFields:
						case MetricApplied.NbTypes:
						case MetricApplied.NbNamespaces:
						case MetricApplied.NamespaceLevel:
						case MetricApplied.NamespaceCe:
						case MetricApplied.NamespaceCa:
						case MetricApplied.PercentageCoverage:
						case MetricApplied.NbLinesOfCodeCovered:
						case MetricApplied.NbLinesOfCodeNotCovered: return true;
					}
					break;
				// The Type level is the only one that accepts the inheritance, cohesion, ABT and
				// type-rank metrics. Each detail level accepts only its own Level metric.
				case DetailLevel.Type: 
					switch (metricApplied){
						case MetricApplied.NbILInst:
						case MetricApplied.NbLinesOfCode:
						case MetricApplied.NbLinesOfComment:
						case MetricApplied.PercentageComment:
						case MetricApplied.CC:
						case MetricApplied.Maintainability:
						case MetricApplied.ILCC:
						case MetricApplied.ILNestingDepth:
						case MetricApplied.NbMethods:
						case MetricApplied.NbFields:
						case MetricApplied.NbTypes:
						case MetricApplied.TypeLevel:
						case MetricApplied.SizeOfInst:
						case MetricApplied.DepthOfInheritance:
						case MetricApplied.NbChildren:
						case MetricApplied.NbInterfacesImplemented:
						case MetricApplied.TypeCe:
						case MetricApplied.TypeCa:
						case MetricApplied.ABT:
						case MetricApplied.TypeRank:
						case MetricApplied.LCOM:
						case MetricApplied.LCOMHS:
						case MetricApplied.PercentageCoverage:
						case MetricApplied.NbLinesOfCodeCovered:
						case MetricApplied.NbLinesOfCodeNotCovered: return true;
					}
					break;
				// PercentageBranchCoverage appears only in this Method list. The other three
				// coverage metrics are accepted at every level except Field. None of the lists
				// includes the four debt metrics, so they are never compatible.
				case DetailLevel.Method: 
					switch (metricApplied){
						case MetricApplied.NbILInst:
						case MetricApplied.NbLinesOfCode:
						case MetricApplied.NbLinesOfComment:
						case MetricApplied.PercentageComment:
						case MetricApplied.CC:
						case MetricApplied.Maintainability:
						case MetricApplied.ILCC:
						case MetricApplied.ILNestingDepth:
						case MetricApplied.NbMethods:
						case MetricApplied.NbOverloads:
						case MetricApplied.NbParameters:
						case MetricApplied.NbVariables:
						case MetricApplied.MethodLevel:
						case MetricApplied.MethodCe:
						case MetricApplied.MethodCa:
						case MetricApplied.MethodRank:
						case MetricApplied.PercentageCoverage:
						case MetricApplied.NbLinesOfCodeCovered:
						case MetricApplied.NbLinesOfCodeNotCovered:
						case MetricApplied.PercentageBranchCoverage: return true;
					}
					break;
				// Fields accept just three metrics: NbFields, SizeOfInst and FieldCa. FieldCa
				// appears at no other level.
				case DetailLevel.Field:
					switch (metricApplied){
						case MetricApplied.NbFields:
						case MetricApplied.SizeOfInst:
						case MetricApplied.FieldCa: return true;
					}
					break;
			}
            return false;
		}

        /// <summary>
        /// Return for example true for MetricApplied.NbLinesOfCode
        /// </summary>
        public static bool IsSourceFileMetric(MetricApplied metric)
        {
            // Only these five metrics return true. Metrics with similar meaning, such as ILCC,
            // ILNestingDepth and NbILInst, return false.
            switch (metric)
            {
                case MetricApplied.NbLinesOfCode:
                case MetricApplied.NbLinesOfComment:
                case MetricApplied.PercentageComment:
                case MetricApplied.CC:
                case MetricApplied.Maintainability:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True exactly for the four debt metrics. These are also the metrics whose singular unit
        /// is empty and that no detail level accepts in IsDetailLevelAndMetricAppliedCompatible.
        /// </summary>
        public static bool IsDebtMetric(MetricApplied metric)
        {
            switch (metric)
            {
                case MetricApplied.Debt:
                case MetricApplied.AnnualInterest:
                case MetricApplied.BreakingPoint:
                case MetricApplied.AnnualInterestPercent:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Internal, so it is callable only from within this assembly. It is true for the three
        /// line-coverage metrics and for branch coverage.
        /// </summary>
        internal static bool IsCoverageMetric(MetricApplied metric)
        {
            switch (metric)
            {
                case MetricApplied.PercentageCoverage:
                case MetricApplied.NbLinesOfCodeCovered:
                case MetricApplied.NbLinesOfCodeNotCovered:
                case MetricApplied.PercentageBranchCoverage:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns the documentation address for a metric. Several metrics share an anchor: the
        /// four level metrics share one, LCOM and LCOMHS share one, and the two distances from the
        /// main sequence share one. The anchor text does not always equal the metric name. The four
        /// debt metrics point to a separate technical-debt page.
        /// </summary>
        public static string GetMetricDefinitionUrl(MetricApplied metric)
        {
            switch (metric)
            {
                case MetricApplied.NbILInst:
                    return "http://www.metricsguide.example/Metrics#NbILInstructions";
                case MetricApplied.NbLinesOfCode:
                    return "http://www.metricsguide.example/Metrics#NbLinesOfCode";
                case MetricApplied.NbLinesOfComment:
                    return "http://www.metricsguide.example/Metrics#NbLinesOfComment";
                case MetricApplied.PercentageComment:
                    return "http://www.metricsguide.example/Metrics#PercentageComment";
                case MetricApplied.CC:
                    return "http://www.metricsguide.example/Metrics#CC";
                case MetricApplied.Maintainability:
                    return "http://www.metricsguide.example/Metrics#Maintainability";
                case MetricApplied.ILCC:
                    return "http://www.metricsguide.example/Metrics#ILCC";
                case MetricApplied.ILNestingDepth:
                    return "http://www.metricsguide.example/Metrics#ILNestingDepth";
                case MetricApplied.NbMethods:
                    return "http://www.metricsguide.example/Metrics#NbMethods";
                case MetricApplied.NbFields:
                    return "http://www.metricsguide.example/Metrics#NbFields";
                case MetricApplied.NbTypes:
                    return "http://www.metricsguide.example/Metrics#NbTypes";
                case MetricApplied.NbNamespaces:
                    return "http://www.metricsguide.example/Metrics#NbNamespaces";
                case MetricApplied.NbOverloads:
                    return "http://www.metricsguide.example/Metrics#NbOverloads";
                case MetricApplied.NbParameters:
                    return "http://www.metricsguide.example/Metrics#NbParameters";
                case MetricApplied.NbVariables:
                    return "http://www.metricsguide.example/Metrics#NbVariables";
                case MetricApplied.MethodLevel:
                case MetricApplied.TypeLevel:
                case MetricApplied.NamespaceLevel:
                case MetricApplied.AssemblyLevel:
                    return "http://www.metricsguide.example/Metrics#Level";
                case MetricApplied.SizeOfInst:
                    return "http://www.metricsguide.example/Metrics#SizeOfInst";
                case MetricApplied.DepthOfInheritance:
                    return "http://www.metricsguide.example/Metrics#DIT";
                case MetricApplied.NbChildren:
                    return "http://www.metricsguide.example/Metrics#NOC";
                case MetricApplied.NbInterfacesImplemented:
                    return "http://www.metricsguide.example/Metrics#NbInterfacesImplemented";
                case MetricApplied.NamespaceCe:
                    return "http://www.metricsguide.example/Metrics#NamespaceCe";
                case MetricApplied.NamespaceCa:
                    return "http://www.metricsguide.example/Metrics#NamespaceCa";
                case MetricApplied.TypeCe:
                    return "http://www.metricsguide.example/Metrics#TypeCe";
                case MetricApplied.TypeCa:
                    return "http://www.metricsguide.example/Metrics#TypeCa";
                case MetricApplied.MethodCe:
                    return "http://www.metricsguide.example/Metrics#MethodCe";
                case MetricApplied.MethodCa:
                    return "http://www.metricsguide.example/Metrics#MethodCa";
                case MetricApplied.FieldCa:
                    return "http://www.metricsguide.example/Metrics#FieldCa";
                case MetricApplied.ABT:
                    return "http://www.metricsguide.example/Metrics#ABC";
                case MetricApplied.TypeRank:
                    return "http://www.metricsguide.example/Metrics#TypeRank";
                case MetricApplied.MethodRank:
                    return "http://www.metricsguide.example/Metrics#MethodRank";
                case MetricApplied.LCOM:
                    return "http://www.metricsguide.example/Metrics#LCOM";
                case MetricApplied.LCOMHS:
                    return "http://www.metricsguide.example/Metrics#LCOM";
                case MetricApplied.Abstractness:
                    return "http://www.metricsguide.example/Metrics#Abstractness";
                case MetricApplied.Instability:
                    return "http://www.metricsguide.example/Metrics#Instability";
                case MetricApplied.DistFromMainSeq:
                    return "http://www.metricsguide.example/Metrics#DitFromMainSeq";
                case MetricApplied.NormDistFromMainSeq:
                    return "http://www.metricsguide.example/Metrics#DitFromMainSeq";
                case MetricApplied.RelationalCohesion:
                    return "http://www.metricsguide.example/Metrics#RelationalCohesion";
                case MetricApplied.AsmCa:
                    return "http://www.metricsguide.example/Metrics#AfferentCoupling";
                case MetricApplied.AsmCe:
                    return "http://www.metricsguide.example/Metrics#EfferentCoupling";
                case MetricApplied.PercentageCoverage:
                    return "http://www.metricsguide.example/Metrics#PercentageCoverage";
                case MetricApplied.NbLinesOfCodeCovered:
                    return "http://www.metricsguide.example/Metrics#NbLinesOfCodeCovered";
                case MetricApplied.NbLinesOfCodeNotCovered:
                    return "http://www.metricsguide.example/Metrics#NbLinesOfCodeNotCovered";
                case MetricApplied.PercentageBranchCoverage:
                    return "http://www.metricsguide.example/Metrics#PercentageBranchCoverage";
                case MetricApplied.Debt:
                    return "http://www.metricsguide.example/Doc_TechnicalDebt#Debt";
                case MetricApplied.AnnualInterest:
                    return "http://www.metricsguide.example/Doc_TechnicalDebt#AnnualInterest";
                case MetricApplied.BreakingPoint:
                    return "http://www.metricsguide.example/Doc_TechnicalDebt#BreakingPoint";
                case MetricApplied.AnnualInterestPercent:
                    return "http://www.metricsguide.example/Doc_TechnicalDebt#AnnualInterestPercent";
                default:
                    // Unlisted values other than None assert in debug builds. In every build the
                    // caller receives "none" instead of an address.
                    System.Diagnostics.Debug.Assert(metric == MetricApplied.None, "metric == MetricApplied.None");
                    return "none";
            }
        }
	}
}
