using System;
namespace NDepend.CodeQuery
{
	/// <summary>
	/// Kind of code query expression.
	/// </summary>
	public enum KindOfCodeQueryExpression
	{
		SyntaxError = 0,
		Query = 1,
		Rule = 2,
		NotMyCode = 3,
		TrendMetric = 4,
		QualityGate = 5,
		/// <summary>A trend metric query whose metric is not logged (the data provider spells it so).</summary>
		RuleWithUpdateTrendDisabled = 6
	}

	/// <summary>
	/// Syntax of a code query.
	/// </summary>
	public enum KindOfCodeQuerySyntax
	{
		/// <summary>
		/// The numbers are not in declaration order: CQL is 0 and CQLinq is 1, so the default value
		/// is CQL.
		/// </summary>
		CQLinq = 1,
		CQL = 0
	}

	/// <summary>
	/// Kind of completion item.
	/// </summary>
	public enum KindOfCompletionItem
	{
		NoSuggestions = 0,
		Property = 1,
		MethodWithoutParameter = 2,
		MethodWithParameter = 3,
		Keyword = 4,
		DomainField = 5,
		Variable = 6,
		ProposedVariableName = 7,
		Operator = 8,
		SeveralKeywords = 9,
		TypeInterface = 10,
		TypeEnumeration = 11,
		TypeStructure = 12,
		TypeStructureGeneric = 13,
		TypeClass = 14,
		TypeClassGeneric = 15,
		TypeDelegate = 16,
		TypeDelegateGeneric = 17,
		/// <summary>The name the data provider uses for a method item.</summary>
		Method = MethodWithoutParameter
	}

	/// <summary>
	/// Status of a code query execution.
	/// </summary>
	public enum QueryExecutionStatus
	{
		/// <summary>
		/// TimeOut is kept apart from Exception, so a query that took too long is not reported as
		/// one that failed.
		/// </summary>
		Success = 0,
		Exception = 1,
		TimeOut = 2,
		/// <summary>The name the data provider uses for <see cref="Exception"/>.</summary>
		Error = Exception
	}

	/// <summary>
	/// Data a code query relies on.
	/// </summary>
	[Flags]
	public enum QueryRelyOn : uint
	{
		/// <summary>
		/// Single flags are powers of two and can be combined with bitwise OR.
		/// </summary>
		Nothing = 0u,
		CompareContext = 1u,
		CodeCoverage = 2u,
		JustMyCode = 4u,
		IssuesSet = 8u,
		IssuesSetDiff = 16u,
		QualityGates = 32u,
		/// <summary>
		/// Diff is 17 = CompareContext (1) + IssuesSetDiff (16); test it with HasFlag, not
		/// equality.
		/// </summary>
		Diff = 17u,
		/// <summary>
		/// Issues is 24 = IssuesSet (8) + IssuesSetDiff (16).
		/// </summary>
		Issues = 24u
	}

	/// <summary>
	/// Type of a cell in a query result record.
	/// </summary>
	public enum RecordCellType
	{
		/// <summary>
		/// Each Nullable value directly follows its base value, from Visibility on.
		/// </summary>
		Unknow = 0,
		Method = 1,
		Field = 2,
		Type = 3,
		Package = 4,
		Project = 5,
		Methods = 6,
		Fields = 7,
		Types = 8,
		Packages = 9,
		Projects = 10,
		CodeElement = 11,
		CodeElementParent = 12,
		CodeContainer = 13,
		Member = 14,
		AttributeTarget = 15,
		CodeElements = 16,
		CodeElementParents = 17,
		CodeContainers = 18,
		Members = 19,
		AttributeTargets = 20,
		Visibility = 21,
		NullableVisibility = 22,
		Debt = 23,
		NullableDebt = 24,
		AnnualInterest = 25,
		NullableAnnualInterest = 26,
		Severity = 27,
		NullableSeverity = 28,
		DebtRating = 29,
		NullableDebtRating = 30,
		TrendIcon = 31,
		NullableTrendIcon = 32,
		Issue = 33,
		Issues = 34,
		Rule = 35,
		Rules = 36,
		QualityGate = 37,
		QualityGates = 38,
		QualityGateStatus = 39,
		NullableQualityGateStatus = 40,
		String = 41,
		Version = 42,
		TimeSpan = 43,
		NullableTimeSpan = 44,
		Bool = 45,
		NullableBool = 46,
		Byte = 47,
		NullableByte = 48,
		SByte = 49,
		NullableSByte = 50,
		Short = 51,
		NullableShort = 52,
		UShort = 53,
		NullableUShort = 54,
		Int = 55,
		NullableInt = 56,
		UInt = 57,
		NullableUInt = 58,
		Long = 59,
		NullableLong = 60,
		ULong = 61,
		NullableULong = 62,
		Float = 63,
		NullableFloat = 64,
		Double = 65,
		NullableDouble = 66,
		Decimal = 67,
		NullableDecimal = 68,
		ImportedIssue = 69,
		ImportedIssues = 70,
		MaintainabilityIndex = 71,
		NullableMaintainabilityIndex = 72,
		// The names the data provider (NDepend.DataProvider) uses for the kinds above, by what it casts each cell to.
		GetKindOfMethod = Method,
		isKindOfField = Field,
		GetKindOfType = Type,
		GetKindOfPackage = Package,
		GetKindOfProject = Project,
		GetKindOfEnumerableIMethods = Methods,
		GetKindOfEnumerableIFields = Fields,
		GetKindOfEnumerableITypes = Types,
		GetKindOfEnumerableIPackages = Packages,
		GetKindOfEnumerableIProjects = Projects,
		GetKindOfICodeElement = CodeElement,
		GetKindOfICodeElementIParent = CodeElementParent,
		GetKindOfICodeElementProjectNamespaceType = CodeContainer,
		GetKindOfSlot = Member,
		GetKindOfEnumerableISlots = Members,
		GetKindOfTimeSpan = Debt,
		GetKindOfNullableTimeSpan = AnnualInterest,
		GetKindOfIIssue = Issue,
		GetKindOfEnumerableIIssues = Issues,
		GetKindOfIRule = Rule,
		GetKindOfIQualityGate = QualityGate,
		GetKindOfDateTime = TimeSpan,
		GetKindOfNullableInt = NullableInt,
		GetKindOfNullableUInt = NullableUInt,
		GetKindOfNullableDouble = NullableDouble,
		GetKind = ImportedIssue
	}
}
