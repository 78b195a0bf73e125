/*
 * Byte-backed metric identifiers numbered 0 to 50 in declared order, then synonyms that share
 * those numbers and a few further values. Because the enum is a byte, no value may exceed 255.
 */
namespace GalveNo.API.Treemap
{
	public enum MetricApplied : byte
	{
		None = 0,
		NbILInst = 1,
		NbLinesOfCode = 2,
		NbLinesOfComment = 3,
		PercentageComment = 4,
		CC = 5,
		ILCC = 6,
		ILNestingDepth = 7,
		NbMethods = 8,
		NbFields = 9,
		NbTypes = 10,
		NbNamespaces = 11,
		NbOverloads = 12,
		NbParameters = 13,
		NbVariables = 14,
		MethodLevel = 15,
		TypeLevel = 16,
		NamespaceLevel = 17,
		AssemblyLevel = 18,
		SizeOfInst = 19,
		DepthOfInheritance = 20,
		NbChildren = 21,
		NbInterfacesImplemented = 22,
		NamespaceCe = 23,
		NamespaceCa = 24,
		TypeCe = 25,
		TypeCa = 26,
		MethodCe = 27,
		MethodCa = 28,
		FieldCa = 29,
		ABT = 30,
		TypeRank = 31,
		MethodRank = 32,
		LCOM = 33,
		LCOMHS = 34,
		Abstractness = 35,
		Instability = 36,
		DistFromMainSeq = 37,
		NormDistFromMainSeq = 38,
		RelationalCohesion = 39,
		AsmCa = 40,
		AsmCe = 41,
		PercentageCoverage = 42,
		NbLinesOfCodeCovered = 43,
		NbLinesOfCodeNotCovered = 44,
		PercentageBranchCoverage = 45,
		Debt = 46,
		AnnualInterest = 47,
		BreakingPoint = 48,
		AnnualInterestPercent = 49,
		Maintainability = 50,
		// Names the screens use: a synonym takes the value of the name above that means the same.
		LOC = NbLinesOfCode,
		/// <summary>
		/// A synonym shares the value of the name it points to, so converting that value back to a
		/// name may give either spelling, while Enum.Parse accepts both.
		/// </summary>
		CyclomaticComplexity = CC,
		Coverage = PercentageCoverage,
		/// <summary>
		/// New values resume at 51, just after Maintainability at 50, so they collide with no
		/// earlier member.
		/// </summary>
		CoverageAvailable = 51,
		Built = 52,
		DiffOverview = 53,
		PreviousAnalysisResult = 54,
		NbMethodsCalled = MethodCe,
		NbMethodsCallingMe = MethodCa,
		NbMethodsUsingMe = FieldCa,
		NbNamespacesUsed = NamespaceCe,
		NbNamespacesUsingMe = NamespaceCa,
		NbTypesUsed = TypeCe,
		NbTypesUsingMe = TypeCa,
		/// <summary>
		/// The numbering jumps to 62, so 55 to 61 name no member and casting those bytes gives an
		/// unnamed value.
		/// </summary>
		NbTypesInScopeIMayImpact = 62,
		NbTypesInScopeImpactingMe = 63
	}
}
