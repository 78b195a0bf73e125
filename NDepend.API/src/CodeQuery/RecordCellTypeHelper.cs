/*
 * Translates between the RecordCellType kinds used for query result cells and the CLR types those
 * cells hold, and sorts each kind into groups for display. The static constructor fills a set of
 * cached Type fields once. GetTypeFromEnumVal reads those fields by kind, and GetEnumValFromType
 * compares an incoming type against the same fields, then falls back to an IEnumerable<T>
 * interface scan for concrete collections. GetMinMaxRecommendedWidth gives column width bounds per
 * kind. The extension predicates group kinds into numeric, time-span, value-like, single-node and
 * multi-node sets, and IsValueType is built on the first two. No field is written after type
 * initialization, so the methods can be called in any order.
 */
using NDepend.CodeModel;
using NDepend.Helpers;
using NDepend.Issue;
using NDepend.Path;
using NDepend.TechnicalDebt;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace NDepend.CodeQuery
{
    /// <summary>
    /// Two-way map between RecordCellType values and the CLR types of query result cells. Also
    /// holds per-kind display widths and classification predicates. All type objects are resolved
    /// once in the static constructor, so every comparison below is a reference comparison on Type.
    /// </summary>
    internal static class RecordCellTypeHelper
    {
        #region Fields
        /// <summary>
        /// This is the fallback returned by GetTypeFromEnumVal for any kind it does not list.
        /// GetEnumValFromType never maps it back, so an object-typed cell comes back as Unknow:
        /// object matches no field and implements no IEnumerable`1.
        /// </summary>
        static readonly Type s_Object;

        /// <summary>
        /// These are the element types of the single-node kinds. Each one is also the T of the
        /// matching plural field on the next line.
        /// </summary>
        static readonly Type s_Method, s_Field, s_Type, s_Package, s_Project, s_ImportedIssue;
        /// <summary>
        /// These are closed IEnumerable&lt;T&gt; types, built in the static constructor from the
        /// elements on the previous line. They are compared by identity both with an incoming type
        /// and with the IEnumerable`1 interface found on a collection.
        /// </summary>
        static readonly Type s_Methods, s_Fields, s_Types, s_Packages, s_Projects, s_ImportedIssues;

        /// <summary>
        /// These are broader code-model interfaces for cells whose element may be of several kinds.
        /// The field named s_AttributeTarget holds the IAnnotationTarget type.
        /// </summary>
        static readonly Type s_CodeElement, s_CodeElementParent, s_CodeContainer, s_Member, s_AttributeTarget;
        /// <summary>
        /// These are the plural forms of the previous line, each an IEnumerable&lt;T&gt; over the
        /// interface in the same position.
        /// </summary>
        static readonly Type s_CodeElements, s_CodeElementParents, s_CodeContainers, s_Members, s_AttributeTargets;

        /// <summary>
        /// Each value kind is paired with its Nullable&lt;T&gt; form because the two are distinct
        /// Type objects. A Visibility? column does not match s_Visibility.
        /// </summary>
        static readonly Type s_Visibility, s_NullableVisibility;        

        /// <summary>
        /// These types are resolved by name from the model assembly instead of with typeof. Each
        /// must be a non-nullable value type, because the constructor closes Nullable&lt;&gt; over
        /// it.
        /// </summary>
        static readonly Type s_Debt, s_NullableDebt;
        static readonly Type s_AnnualInterest, s_NullableAnnualInterest;
        static readonly Type s_Severity, s_NullableSeverity;
        static readonly Type s_DebtRating, s_NullableDebtRating;
        static readonly Type s_TrendIcon, s_NullableTrendIcon;

        /// <summary>
        /// These are the issue, rule and quality-gate element types, each paired with its
        /// IEnumerable&lt;T&gt; collection type.
        /// </summary>
        static readonly Type s_Issue, s_Issues;
        static readonly Type s_Rule, s_Rules;
        /// <summary>
        /// QualityGateStatus is the only type on this line that is paired with Nullable&lt;T&gt;,
        /// so it must be a value type.
        /// </summary>
        static readonly Type s_QualityGate, s_QualityGates, s_QualityGateStatus, s_NullableQualityGateStatus;

        /// <summary>
        /// These are the types behind the scalar kinds. String and Version have no nullable
        /// companion field, while TimeSpan does.
        /// </summary>
        static readonly Type s_String, s_Version, s_TimeSpan, s_NullableTimeSpan;
        static readonly Type s_Bool, s_NullableBool;
        /// <summary>
        /// Signed and unsigned widths are kept apart, so each maps to its own kind. The width and
        /// numeric helpers later group them back together.
        /// </summary>
        static readonly Type s_Byte, s_NullableByte, s_SByte, s_NullableSByte;
        static readonly Type s_Short, s_NullableShort, s_UShort, s_NullableUShort;
        static readonly Type s_Int, s_NullableInt, s_UInt, s_NullableUInt;
        static readonly Type s_Long, s_NullableLong, s_ULong, s_NullableULong;
        static readonly Type s_Float, s_NullableFloat, s_Double, s_NullableDouble;
        static readonly Type s_Decimal, s_NullableDecimal;

        /// <summary>
        /// Generic type name in metadata form, where the backtick and arity stand for one type
        /// parameter. Type.GetInterface expects this spelling to find the IEnumerable&lt;T&gt;
        /// interface.
        /// </summary>
        internal const string IEnumerable_TypeName = "IEnumerable`1";
        #endregion

        #region StaticCtor
        /// <summary>
        /// Order matters: each element type must be assigned before MakeGenericType uses it. A null
        /// element type would make MakeGenericType throw and break the whole type initializer.
        /// </summary>
        static RecordCellTypeHelper() {
            // Types known at compile time are taken with typeof. Only the names resolved through
            // the assembly further down can fail at run time.
            s_Object = typeof(object);

            s_Method = typeof(IMethod);
            s_Field = typeof(IField);
            s_Type = typeof(IType);
            s_Package = typeof(IPackage);
            s_Project = typeof(IProject);

            s_CodeElement = typeof(ICodeElement);
            s_CodeElementParent = typeof(ICodeElementParent);
            s_CodeContainer = typeof(ICodeContainer);
            s_Member = typeof(IMember);
            s_AttributeTarget = typeof(IAnnotationTarget);

            // typeof(Visibility?) yields the same runtime Type object as closing Nullable<> over
            // Visibility, so these fields compare equal to types built either way.
            s_Visibility = typeof(Visibility);
            s_NullableVisibility = typeof(Visibility?);

            s_String = typeof(string);
            s_Version = typeof(Version);
            s_TimeSpan = typeof(TimeSpan);
            s_NullableTimeSpan = typeof(TimeSpan?);

            s_Bool = typeof(bool);
            s_NullableBool = typeof(bool?);

            s_Byte = typeof(byte);
            s_NullableByte = typeof(byte?);
            s_SByte = typeof(sbyte);
            s_NullableSByte = typeof(sbyte?);

            s_Short = typeof(short);
            s_NullableShort = typeof(short?);
            s_UShort = typeof(ushort);
            s_NullableUShort = typeof(ushort?);

            s_Int = typeof(int);
            s_NullableInt = typeof(int?);
            s_UInt = typeof(uint);
            s_NullableUInt = typeof(uint?);

            s_Long = typeof(long);
            s_NullableLong = typeof(long?);
            s_ULong = typeof(ulong);
            s_NullableULong = typeof(ulong?);

            s_Float = typeof(float);
            s_NullableFloat = typeof(float?);

            s_Double = typeof(double);
            s_NullableDouble = typeof(double?);

            s_Decimal = typeof(Decimal);
            s_NullableDecimal = typeof(Decimal?);

            // The plural cell kinds are the closed IEnumerable<T> over each element interface. A
            // cell typed as List<IMethod> therefore does not match these directly; it falls
            // through to the interface lookup in GetEnumValFromType.
            Type tEnumerableOfT = typeof(IEnumerable<>);

            // MakeGenericType closes IEnumerable<> over each element. For example, s_Methods
            // becomes IEnumerable<IMethod>, the exact type GetTypeFromEnumVal returns for Methods.
            s_Methods = tEnumerableOfT.MakeGenericType(s_Method);
            s_Fields = tEnumerableOfT.MakeGenericType(s_Field);
            s_Types = tEnumerableOfT.MakeGenericType(s_Type);
            s_Packages = tEnumerableOfT.MakeGenericType(s_Package);
            s_Projects = tEnumerableOfT.MakeGenericType(s_Project);
            s_CodeElements = tEnumerableOfT.MakeGenericType(s_CodeElement);
            s_CodeElementParents = tEnumerableOfT.MakeGenericType(s_CodeElementParent);
            s_CodeContainers = tEnumerableOfT.MakeGenericType(s_CodeContainer);
            s_Members = tEnumerableOfT.MakeGenericType(s_Member);
            s_AttributeTargets = tEnumerableOfT.MakeGenericType(s_AttributeTarget);

            // Nullable<> can only be closed over a non-nullable value type. If any name below
            // resolves to a class or an interface, MakeGenericType throws an ArgumentException and
            // the type initializer fails.
            Type tNullableOfT = typeof(Nullable<>);
            // These types are looked up by full name in the assembly that holds IMethod. GetType
            // returns null for a name it cannot find, and the MakeGenericType call that follows
            // would then throw. A renamed or moved type therefore fails here, when the type is
            // first used.
            var assembly = typeof(IMethod).Assembly;

            // Each type resolved by name is used on the very next line, so a failed lookup stops
            // the constructor at that pair. A type initializer that throws is not run again, so
            // every later use of this class throws TypeInitializationException.
            s_Debt = assembly.GetType("NDepend.TechnicalDebt.Debt");
            s_NullableDebt = tNullableOfT.MakeGenericType(s_Debt);

            s_AnnualInterest = assembly.GetType("NDepend.TechnicalDebt.AnnualInterest");
            s_NullableAnnualInterest =  tNullableOfT.MakeGenericType(s_AnnualInterest);

            s_Severity = assembly.GetType("NDepend.TechnicalDebt.Severity");
            s_NullableSeverity = tNullableOfT.MakeGenericType(s_Severity);

            s_DebtRating = assembly.GetType("NDepend.TechnicalDebt.DebtRating");
            s_NullableDebtRating = tNullableOfT.MakeGenericType(s_DebtRating);

            s_TrendIcon = assembly.GetType("NDepend.Helpers.TrendIcon");
            s_NullableTrendIcon = tNullableOfT.MakeGenericType(s_TrendIcon);

            // The issue, rule and quality-gate element types are closed over IEnumerable<> rather
            // than Nullable<>, so they need not be value types.
            s_Issue = assembly.GetType("NDepend.Issue.IIssue");
            s_Issues = tEnumerableOfT.MakeGenericType(s_Issue);

            // IImportedIssue is taken with typeof, so unlike its neighbours it cannot fail to
            // resolve at run time.
            s_ImportedIssue = typeof(IImportedIssue);
            s_ImportedIssues = tEnumerableOfT.MakeGenericType(s_ImportedIssue);

            s_Rule = assembly.GetType("NDepend.Issue.IRule");
            s_Rules = tEnumerableOfT.MakeGenericType(s_Rule);

            s_QualityGate = assembly.GetType("NDepend.Issue.IQualityGate");
            s_QualityGates = tEnumerableOfT.MakeGenericType(s_QualityGate);

            // QualityGateStatus is closed over Nullable<>, so unlike the element types just above
            // it, it must be a value type.
            s_QualityGateStatus = assembly.GetType("NDepend.Issue.QualityGateStatus");
            s_NullableQualityGateStatus = tNullableOfT.MakeGenericType(s_QualityGateStatus);
        }
        #endregion

        #region GetTypeFromEnumVal
        /// <summary>
        /// Maps a cell kind to the CLR type its values carry. Any kind not listed, including
        /// Unknow, returns object.
        /// </summary>
        internal static Type GetTypeFromEnumVal(RecordCellType enumVal) {
            // A plain switch returns one cached field per case, so nothing is allocated or looked
            // up per call.
            switch (enumVal) {

                case RecordCellType.Method: return s_Method;
                case RecordCellType.Field: return s_Field;
                case RecordCellType.Type: return s_Type;
                case RecordCellType.Package: return s_Package;
                case RecordCellType.Project: return s_Project;
                // Returns the imported-issue type for this kind. GetEnumValFromType
                // mirrors this by mapping the imported-issue type back to ImportedIssue.
                case RecordCellType.ImportedIssue: return s_ImportedIssue; 

                // Plural kinds return the exact IEnumerable<T> interface type, not a concrete
                // collection. Passing the result to GetEnumValFromType therefore lands in its
                // exact-match block.
                case RecordCellType.Methods: return s_Methods;
                case RecordCellType.Fields: return s_Fields;
                case RecordCellType.Types: return s_Types;
                case RecordCellType.Packages: return s_Packages;
                case RecordCellType.Projects: return s_Projects;
                case RecordCellType.ImportedIssues: return s_ImportedIssues;

                case RecordCellType.CodeElement: return s_CodeElement;
                case RecordCellType.CodeElementParent: return s_CodeElementParent;
                case RecordCellType.CodeContainer: return s_CodeContainer;
                case RecordCellType.Member: return s_Member;
                case RecordCellType.AttributeTarget: return s_AttributeTarget;

                case RecordCellType.CodeElements: return s_CodeElements;
                case RecordCellType.CodeElementParents: return s_CodeElementParents;
                case RecordCellType.CodeContainers: return s_CodeContainers;
                case RecordCellType.Members: return s_Members;
                case RecordCellType.AttributeTargets: return s_AttributeTargets;

                // Each value kind and its nullable kind return different Type objects, so a round
                // trip through GetEnumValFromType keeps the nullability.
                case RecordCellType.Visibility: return s_Visibility;
                case RecordCellType.NullableVisibility: return s_NullableVisibility;

                case RecordCellType.Debt: return s_Debt;
                case RecordCellType.NullableDebt: return s_NullableDebt;
                case RecordCellType.AnnualInterest: return s_AnnualInterest;
                case RecordCellType.NullableAnnualInterest: return s_NullableAnnualInterest;
                case RecordCellType.Severity: return s_Severity;
                case RecordCellType.NullableSeverity: return s_NullableSeverity;
                case RecordCellType.DebtRating: return s_DebtRating;
                case RecordCellType.NullableDebtRating: return s_NullableDebtRating;
                case RecordCellType.TrendIcon: return s_TrendIcon;
                case RecordCellType.NullableTrendIcon: return s_NullableTrendIcon;

                // QualityGates maps to the exact IEnumerable<T> over the quality-gate type.
                // GetEnumValFromType maps that exact type back through its equality checks.
                case RecordCellType.Issue: return s_Issue;
                case RecordCellType.Issues: return s_Issues;
                case RecordCellType.Rule: return s_Rule;
                case RecordCellType.Rules: return s_Rules;
                case RecordCellType.QualityGate: return s_QualityGate;
                case RecordCellType.QualityGates: return s_QualityGates;
                case RecordCellType.QualityGateStatus: return s_QualityGateStatus;
                case RecordCellType.NullableQualityGateStatus: return s_NullableQualityGateStatus;

                // String and Version have no nullable kind in this switch. Only TimeSpan among
                // these three is paired with a Nullable form.
                case RecordCellType.String: return s_String;
                case RecordCellType.Version: return s_Version;
                case RecordCellType.TimeSpan: return s_TimeSpan;
                case RecordCellType.NullableTimeSpan: return s_NullableTimeSpan;

                case RecordCellType.Bool: return s_Bool;
                case RecordCellType.NullableBool: return s_NullableBool;

                case RecordCellType.Byte: return s_Byte;
                case RecordCellType.NullableByte: return s_NullableByte;
                case RecordCellType.SByte: return s_SByte;
                case RecordCellType.NullableSByte: return s_NullableSByte;

                case RecordCellType.Short: return s_Short;
                case RecordCellType.NullableShort: return s_NullableShort;
                case RecordCellType.UShort: return s_UShort;
                case RecordCellType.NullableUShort: return s_NullableUShort;

                case RecordCellType.Int: return s_Int;
                case RecordCellType.NullableInt: return s_NullableInt;
                case RecordCellType.UInt: return s_UInt;
                case RecordCellType.NullableUInt: return s_NullableUInt;

                case RecordCellType.Long: return s_Long;
                case RecordCellType.NullableLong: return s_NullableLong;
                case RecordCellType.ULong: return s_ULong;
                case RecordCellType.NullableULong: return s_NullableULong;

                case RecordCellType.Float: return s_Float;
                case RecordCellType.NullableFloat: return s_NullableFloat;
                case RecordCellType.Double: return s_Double;
                case RecordCellType.NullableDouble: return s_NullableDouble;

                case RecordCellType.Decimal: return s_Decimal;
                case RecordCellType.NullableDecimal: return s_NullableDecimal;

                // The object fallback keeps this total, so callers always get a non-null Type.
                default: return s_Object;
            }
        }
        #endregion

        #region GetEnumValFromType
        /// <summary>
        /// Inverse of GetTypeFromEnumVal. The result depends on exact type equality first, then on
        /// an interface scan for collections. The order of checks decides the result when one type
        /// matches several entries.
        /// </summary>
        internal static RecordCellType GetEnumValFromType(Type type) {
            // Each test is a reference comparison with a cached Type, so an implementing type
            // never matches an element kind here. A class implementing IMethod, for instance,
            // reaches the interface scan and yields Unknow unless it also implements one of the
            // listed IEnumerable<T> types.
            if (type == s_Method) return RecordCellType.Method;
            if (type == s_Field) return RecordCellType.Field;
            if (type == s_Type) return RecordCellType.Type;
            if (type == s_Package) return RecordCellType.Package;
            if (type == s_Project) return RecordCellType.Project; 
            // Checked after s_Field, so a type equal to both would resolve through the earlier
            // line. Otherwise the result is ImportedIssue.
            if (type == s_ImportedIssue) return RecordCellType.ImportedIssue; 

            // Only an exact interface type matches here. A cell typed as IMethod returns Method
            // above and never reaches CodeElement, even if IMethod extends ICodeElement.
            if (type == s_CodeElement) return RecordCellType.CodeElement;
            if (type == s_CodeElementParent) return RecordCellType.CodeElementParent;
            if (type == s_CodeContainer) return RecordCellType.CodeContainer;
            if (type == s_Member) return RecordCellType.Member;
            if (type == s_AttributeTarget) return RecordCellType.AttributeTarget;

            // Base kinds are tested before their nullable forms, but the two Types differ, so the
            // order within each pair does not change the result.
            if (type == s_Visibility) return RecordCellType.Visibility;
            if (type == s_NullableVisibility) return RecordCellType.NullableVisibility;

            if (type == s_Debt) return RecordCellType.Debt;
            if (type == s_NullableDebt) return RecordCellType.NullableDebt;
            if (type == s_AnnualInterest) return RecordCellType.AnnualInterest;
            if (type == s_NullableAnnualInterest) return RecordCellType.NullableAnnualInterest;
            if (type == s_Severity) return RecordCellType.Severity;
            if (type == s_NullableSeverity) return RecordCellType.NullableSeverity;
            if (type == s_DebtRating) return RecordCellType.DebtRating;
            if (type == s_NullableDebtRating) return RecordCellType.NullableDebtRating;
            if (type == s_TrendIcon) return RecordCellType.TrendIcon;
            if (type == s_NullableTrendIcon) return RecordCellType.NullableTrendIcon;

            // Issues, Rules and QualityGates are matched exactly here, ahead of the collection
            // block below. An IEnumerable<IIssue> therefore returns Issues at this point.
            if (type == s_Issue) return RecordCellType.Issue;
            if (type == s_Issues) return RecordCellType.Issues;
            if (type == s_Rule) return RecordCellType.Rule;
            if (type == s_Rules) return RecordCellType.Rules;
            if (type == s_QualityGate) return RecordCellType.QualityGate;
            if (type == s_QualityGates) return RecordCellType.QualityGates;
            if (type == s_QualityGateStatus) return RecordCellType.QualityGateStatus;
            if (type == s_NullableQualityGateStatus) return RecordCellType.NullableQualityGateStatus;

            // String is matched here, before the interface scan. Without this line it would reach
            // GetInterface, find IEnumerable<char>, match no listed collection and return Unknow.
            if (type == s_String) return RecordCellType.String;
            if (type == s_Version) return RecordCellType.Version;
            if (type == s_TimeSpan) return RecordCellType.TimeSpan;
            if (type == s_NullableTimeSpan) return RecordCellType.NullableTimeSpan;

            // Value types such as bool are matched only by these exact checks. A type like
            // DateTime, which is not listed, implements no IEnumerable`1 and ends as Unknow.
            if (type == s_Bool) return RecordCellType.Bool;
            if (type == s_NullableBool) return RecordCellType.NullableBool;

            if (type == s_Byte) return RecordCellType.Byte;
            if (type == s_NullableByte) return RecordCellType.NullableByte;
            if (type == s_SByte) return RecordCellType.SByte;
            if (type == s_NullableSByte) return RecordCellType.NullableSByte;

            if (type == s_Short) return RecordCellType.Short;
            if (type == s_NullableShort) return RecordCellType.NullableShort;
            if (type == s_UShort) return RecordCellType.UShort;
            if (type == s_NullableUShort) return RecordCellType.NullableUShort;

            if (type == s_Int) return RecordCellType.Int;
            if (type == s_NullableInt) return RecordCellType.NullableInt;
            if (type == s_UInt) return RecordCellType.UInt;
            if (type == s_NullableUInt) return RecordCellType.NullableUInt;

            if (type == s_Long) return RecordCellType.Long;
            if (type == s_NullableLong) return RecordCellType.NullableLong;
            if (type == s_ULong) return RecordCellType.ULong;
            if (type == s_NullableULong) return RecordCellType.NullableULong;

            if (type == s_Float) return RecordCellType.Float;
            if (type == s_NullableFloat) return RecordCellType.NullableFloat;
            if (type == s_Double) return RecordCellType.Double;
            if (type == s_NullableDouble) return RecordCellType.NullableDouble;

            if (type == s_Decimal) return RecordCellType.Decimal;
            if (type == s_NullableDecimal) return RecordCellType.NullableDecimal;          

            // Exact collection types are tried before the costlier interface scan. Concrete
            // collections reach the scan only when no exact match was found.
            if (type == s_Methods) return RecordCellType.Methods;
            // These repeat the interface-scan comparisons but need no reflection call, so an exact
            // IEnumerable<T> cell type costs only reference comparisons.
            if (type == s_Fields) return RecordCellType.Fields;
            if (type == s_Types) return RecordCellType.Types;
            if (type == s_Packages) return RecordCellType.Packages;
            if (type == s_Projects) return RecordCellType.Projects;
            if (type == s_ImportedIssues) return RecordCellType.ImportedIssues;
            if (type == s_CodeElements) return RecordCellType.CodeElements;
            if (type == s_CodeElementParents) return RecordCellType.CodeElementParents;
            if (type == s_CodeContainers) return RecordCellType.CodeContainers;
            if (type == s_Members) return RecordCellType.Members;
            if (type == s_AttributeTargets) return RecordCellType.AttributeTargets;
            
            // Checking interfaces expected to be rare enough to not have negative effect on performances.
            Type enumerableType = type.GetInterface(IEnumerable_TypeName);

            // GetInterface returns null when the type implements no IEnumerable`1, and the method
            // then goes straight to Unknow. When a type implements IEnumerable<T> for more than
            // one T, the call above throws AmbiguousMatchException instead of returning.
            if (enumerableType != null) {
                // Only the element types listed here are recognised. For example, a HashSet<IType>
                // matches Types, while IEnumerable<string> falls through to Unknow.
                if (enumerableType == s_Methods) return RecordCellType.Methods;
                if (enumerableType == s_Fields) return RecordCellType.Fields;
                if (enumerableType == s_Types) return RecordCellType.Types;
                if (enumerableType == s_Packages) return RecordCellType.Packages;
                if (enumerableType == s_Projects) return RecordCellType.Projects;
                if (enumerableType == s_CodeElements) return RecordCellType.CodeElements;
                if (enumerableType == s_CodeElementParents) return RecordCellType.CodeElementParents;
                if (enumerableType == s_CodeContainers) return RecordCellType.CodeContainers;
                if (enumerableType == s_Members) return RecordCellType.Members;
                if (enumerableType == s_AttributeTargets) return RecordCellType.AttributeTargets;
                // A List<IRule>, for example, yields IEnumerable<IRule> from GetInterface and so
                // returns Rules here.
                if (enumerableType == s_Issues) return RecordCellType.Issues;
                if (enumerableType == s_Rules) return RecordCellType.Rules;
                if (enumerableType == s_ImportedIssues) return RecordCellType.ImportedIssues;
            }

            // Null is not handled: a null type would fail at the GetInterface call above with a
            // NullReferenceException.
            return RecordCellType.Unknow;
        }
        #endregion

        #region GetMinMaxRecommendedWidth
        /// <summary>
        /// Suggested column width bounds per cell kind. For example, Int gives 70..110 and Long
        /// gives 135..180, a wider range for wider numbers. Every branch assigns both out values,
        /// and minWidth never exceeds maxWidth. Unlisted kinds get 80..150.
        /// </summary>
        internal static void GetMinMaxRecommendedWidth(RecordCellType recordCellType, out uint minWidth, out uint maxWidth) {
            // The compiler requires every path to assign both out parameters, which the default
            // branch guarantees for kinds without a case.
            switch (recordCellType) {
                // Kinds missing from every case, such as ImportedIssue, ImportedIssues,
                // QualityGates and Unknow, fall to the default bounds.
                case RecordCellType.Method:
                case RecordCellType.Field:
                case RecordCellType.Type:
                case RecordCellType.Package:
                case RecordCellType.Project:
                case RecordCellType.CodeElement:
                case RecordCellType.CodeElementParent:
                case RecordCellType.CodeContainer:
                case RecordCellType.Member:
                case RecordCellType.AttributeTarget:
                case RecordCellType.Issue:
                case RecordCellType.Rule:
                case RecordCellType.QualityGate:
                    // Single code elements and issue objects share a wide range, since their cells
                    // show a name.
                    minWidth = 150; maxWidth = 300;
                    break;

                // Packages and Projects are kept apart from the other plural kinds and get
                // 100..140, a lower ceiling than the 120..300 of the general collections further
                // down.
                case RecordCellType.Packages:
                case RecordCellType.Projects:
                    minWidth = 100; maxWidth = 140;
                    break;

                // Collections of methods, fields, types, issues and rules share the smallest
                // collection range, 80..120.
                case RecordCellType.Methods:
                case RecordCellType.Fields:
                case RecordCellType.Types:
                case RecordCellType.Issues:
                case RecordCellType.Rules:
                    minWidth = 80; maxWidth = 120;
                    break;

                // Collections of the broader interface kinds get a 120..300 range, close to the
                // 150..300 of a single element.
                case RecordCellType.CodeElements:
                case RecordCellType.CodeElementParents:
                case RecordCellType.CodeContainers:
                case RecordCellType.Members:
                case RecordCellType.AttributeTargets:
                    minWidth = 120; maxWidth = 300;
                    break;

                case RecordCellType.Visibility:
                case RecordCellType.NullableVisibility:
                    minWidth = 70; maxWidth = 130;
                    break;

                // Debt and AnnualInterest count as time-span kinds in IsTimeSpanRecordCellType,
                // yet they get 85..200 here rather than the 95..130 given to TimeSpan.
                case RecordCellType.Debt:
                case RecordCellType.NullableDebt:
                case RecordCellType.AnnualInterest:
                case RecordCellType.NullableAnnualInterest:
                    minWidth = 85; maxWidth = 200;
                    break;
                case RecordCellType.Severity:
                case RecordCellType.NullableSeverity:
                    minWidth = 75; maxWidth = 90;
                    break;
                // QualityGateStatus has the narrowest non-fixed range, 65..80, a spread of 15.
                case RecordCellType.QualityGateStatus:
                case RecordCellType.NullableQualityGateStatus:
                    minWidth = 65; maxWidth = 80;
                    break;
                // Fixed width: min equals max, so this column does not stretch. The nullable form
                // is given a wider fixed 26.
                case RecordCellType.DebtRating:
                    // The rating cell is fixed at 15, and the trend icon below at 16.
                    minWidth = 15; maxWidth = 15;
                    break;
                case RecordCellType.NullableDebtRating:
                    minWidth = 26; maxWidth = 26;
                    break;
                case RecordCellType.TrendIcon:
                    minWidth = 16; maxWidth = 16;
                    break;
                case RecordCellType.NullableTrendIcon:
                    minWidth = 26; maxWidth = 26;
                    break;

                // String has the widest spread, 60..300, reaching the same ceiling as single code
                // elements.
                case RecordCellType.String:
                    minWidth = 60; maxWidth = 300;
                    break;

                case RecordCellType.Version:
                    minWidth = 90; maxWidth = 120;
                    break;
                case RecordCellType.TimeSpan:
                case RecordCellType.NullableTimeSpan:
                    minWidth = 95; maxWidth = 130;
                    break;

                // Outside DebtRating and TrendIcon, every nullable kind gets the same bounds as
                // its base kind. Bool and its nullable form share 40..60.
                case RecordCellType.Bool:
                case RecordCellType.NullableBool:
                    minWidth = 40; maxWidth = 60;
                    break;

                // Byte and SByte, the smallest integers, get 35..50. Each wider integer size below
                // raises both bounds: 55..80 for Short, 70..110 for Int and 135..180 for Long.
                case RecordCellType.Byte:
                case RecordCellType.NullableByte:
                case RecordCellType.SByte:
                case RecordCellType.NullableSByte:
                    minWidth = 35; maxWidth = 50;
                    break;

                case RecordCellType.Short:
                case RecordCellType.NullableShort:
                case RecordCellType.UShort:
                case RecordCellType.NullableUShort:
                    minWidth = 55; maxWidth = 80;
                    break;

                case RecordCellType.Int:
                case RecordCellType.NullableInt:
                case RecordCellType.UInt:
                case RecordCellType.NullableUInt:
                    minWidth = 70; maxWidth = 110;
                    break;

                case RecordCellType.Long:
                case RecordCellType.NullableLong:
                case RecordCellType.ULong:
                case RecordCellType.NullableULong:
                    minWidth = 135; maxWidth = 180;
                    break;

                // Float and Double are separate cases with identical 110..200 bounds.
                case RecordCellType.Float:
                case RecordCellType.NullableFloat:
                    minWidth = 110; maxWidth = 200;
                    break;
                case RecordCellType.Double:
                case RecordCellType.NullableDouble:
                    minWidth = 110; maxWidth = 200;
                    break;

                // Decimal gets a minimum of 100, just below the 110 of Float and Double, with the
                // same 200 maximum.
                case RecordCellType.Decimal:
                case RecordCellType.NullableDecimal:
                    minWidth = 100; maxWidth = 200;
                    break;

                default:
                    minWidth = 80; maxWidth = 150;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// True only for the integral and floating-point kinds and their nullable forms.
        /// TimeSpan-like kinds are covered by IsTimeSpanRecordCellType.
        /// </summary>
        internal static bool IsNumericRecordCellType(this RecordCellType cellType) {
            // Every integer width, signed or unsigned, plus float, double and decimal, each with
            // its nullable form, makes 22 kinds. Bool and TimeSpan are excluded.
            switch (cellType) {
                case RecordCellType.Byte:
                case RecordCellType.NullableByte:
                case RecordCellType.SByte:
                case RecordCellType.NullableSByte:
                case RecordCellType.Short:
                case RecordCellType.NullableShort:
                case RecordCellType.UShort:
                case RecordCellType.NullableUShort:
                case RecordCellType.Int:
                case RecordCellType.NullableInt:
                case RecordCellType.UInt:
                case RecordCellType.NullableUInt:
                case RecordCellType.Long:
                case RecordCellType.NullableLong:
                case RecordCellType.ULong:
                case RecordCellType.NullableULong:
                case RecordCellType.Float:
                case RecordCellType.NullableFloat:
                case RecordCellType.Double:
                case RecordCellType.NullableDouble:
                case RecordCellType.Decimal:
                case RecordCellType.NullableDecimal:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Debt and AnnualInterest count as time-span kinds here alongside TimeSpan.
        /// </summary>
        internal static bool IsTimeSpanRecordCellType(this RecordCellType cellType) {
            // Six kinds qualify: Debt, AnnualInterest and TimeSpan, each with its nullable form.
            // Version is not counted.
            switch (cellType) {
                case RecordCellType.Debt:
                case RecordCellType.NullableDebt:
                case RecordCellType.AnnualInterest:
                case RecordCellType.NullableAnnualInterest:
                case RecordCellType.TimeSpan:
                case RecordCellType.NullableTimeSpan:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for numeric, time-span and the listed enum-like kinds. String, Version, Bool and
        /// every node kind return false, so this is not the same as Type.IsValueType.
        /// </summary>
        internal static bool IsValueType(this RecordCellType cellType) {
            // Numeric kinds return first, then time-span kinds, then the enum-like list below. A
            // kind in none of the three, such as String, returns false.
            if (IsNumericRecordCellType(cellType))
                return true;
            if (IsTimeSpanRecordCellType(cellType))
                return true;
            // Together with the two checks above, this covers every kind that has a nullable form
            // except Bool and NullableBool.
            switch (cellType) {
                case RecordCellType.Visibility:
                case RecordCellType.NullableVisibility:
                case RecordCellType.Severity:
                case RecordCellType.NullableSeverity:
                case RecordCellType.DebtRating:
                case RecordCellType.NullableDebtRating:
                case RecordCellType.TrendIcon:
                case RecordCellType.NullableTrendIcon:
                case RecordCellType.QualityGateStatus:
                case RecordCellType.NullableQualityGateStatus:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Collection kinds. Unlike GetEnumValFromType's interface scan, this list includes
        /// QualityGates, and it omits ImportedIssues.
        /// </summary>
        internal static bool IsMultiNodeCellType(this RecordCellType cellType) {
            // This group has thirteen kinds. Each one except QualityGates has its own width case
            // in GetMinMaxRecommendedWidth, and QualityGates falls to the default 80..150 there.
            switch (cellType) {
                case RecordCellType.Methods:
                case RecordCellType.Fields:
                case RecordCellType.Types:
                case RecordCellType.Packages:
                case RecordCellType.Projects:
                case RecordCellType.Issues:
                case RecordCellType.Rules:
                case RecordCellType.QualityGates:
                case RecordCellType.CodeElements:
                case RecordCellType.CodeElementParents:
                case RecordCellType.CodeContainers:
                case RecordCellType.Members:
                case RecordCellType.AttributeTargets:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Single-element kinds. QualityGate, ImportedIssue and QualityGateStatus are not included.
        /// </summary>
        internal static bool IsSingleNodeCellType(this RecordCellType cellType) {
            // This group has twelve kinds, the same as the 150..300 width group in
            // GetMinMaxRecommendedWidth except for QualityGate, which that width group includes.
            switch (cellType) {
                case RecordCellType.Method:
                case RecordCellType.Field:
                case RecordCellType.Type:
                case RecordCellType.Package:
                case RecordCellType.Project:
                case RecordCellType.CodeElement:
                case RecordCellType.CodeElementParent:
                case RecordCellType.CodeContainer:
                case RecordCellType.Member:
                case RecordCellType.AttributeTarget:
                case RecordCellType.Issue:
                case RecordCellType.Rule:
                    return true;
                default:
                    return false;
            }
        }
    }
}
