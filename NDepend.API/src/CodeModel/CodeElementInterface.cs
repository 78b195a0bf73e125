/*
 * Three internal abstract classes implement IUser, IType and IUsed by redeclaring their members as
 * public abstract members, so none can be instantiated and a concrete subclass must override each
 * abstract member. IUserContract and ITypeContract add one concrete member, IsInScope, which
 * returns false. Each class implements its interface directly, so a member added to or removed
 * from IUser, IType or IUsed must be mirrored here with the same name, type and accessors, or the
 * class no longer compiles.
 */
using System.Collections.Generic;
namespace NDepend.CodeModel
{
    /// <summary>
    /// Apart from IsInScope every member is abstract, so a subclass that leaves any of them
    /// unoverridden must itself be abstract.
    /// </summary>
    internal abstract class IUserContract : IUser
    {
        /// <summary>
        /// Returns false for any scope, null or empty included. Being neither virtual nor abstract,
        /// it cannot be overridden, only hidden with new or replaced by re-implementing the
        /// interface.
        /// </summary>
        public bool IsInScope(string scope) { return false; }

        /// <summary>
        /// There is one IsUsing member per argument kind, from ICodeElement down to IField, each a
        /// separate abstract method, so overriding one does not supply the others.
        /// </summary>
        public abstract bool IsUsing(ICodeElement codeElementUsed);
        public abstract bool IsUsingProject(IProject assemblyUsed);
        public abstract bool IsUsingPackage(IPackage namespaceUsed);
        public abstract bool IsUsingType(IType typeUsed);
        public abstract bool IsUsingMethod(IMethod methodUsed);
        public abstract bool IsUsingField(IField fieldUsed);
        /// <summary>
        /// Only a getter is declared, so an override cannot add a setter; this holds for every
        /// abstract property in these three classes.
        /// </summary>
        public abstract bool IsExcludedFromCoverage { get; }
        /// <summary>
        /// Level is a nullable ushort, so callers must handle null as well as values from 0 to
        /// 65535.
        /// </summary>
        public abstract ushort? Level { get; }
        public abstract int UniqueID { get; }
        public abstract string Name { get; }
        public abstract string SimpleName { get; }
        public abstract string FullName { get; }
        public abstract ICodeBase ParentCodeBase { get; }
        public abstract ICodeElementParent Parent { get; }
        public abstract IEnumerable<ICodeElementParent> Parents { get; }
        public abstract bool IsThirdParty { get; }
        public abstract bool SourceFileDeclAvailable { get; }
        public abstract IEnumerable<ISourceDecl> SourceDecls { get; }
        /// <summary>
        /// The IsUsedBy members take the same argument kinds as IsUsing except IField: there is
        /// IsUsingField but no IsUsedByField.
        /// </summary>
        public abstract bool IsUsedBy(ICodeElement codeElementUser);
        public abstract bool IsUsedByProject(IProject assemblyUser);
        public abstract bool IsUsedByPackage(IPackage namespaceUser);
        public abstract bool IsUsedByType(IType typeUser);
        public abstract bool IsUsedByMethod(IMethod methodUser);
        /// <summary>
        /// The eleven Is* flags from IsCodeBase to IsAttributeTarget and the eleven As* properties
        /// that follow are independent abstract members; no code in this class ties a flag to its
        /// accessor.
        /// </summary>
        public abstract bool IsCodeBase { get; }
        public abstract bool IsProject { get; }
        public abstract bool IsPackage { get; }
        public abstract bool IsMethod { get; }
        public abstract bool IsType { get; }
        public abstract bool IsField { get; }
        public abstract bool IsMember { get; }
        public abstract bool IsTypeOrMember { get; }
        public abstract bool IsCodeElementParent { get; }
        public abstract bool IsCodeContainer { get; }
        public abstract bool IsAttributeTarget { get; }
        public abstract ICodeBase AsCodeBase { get; }
        public abstract IProject AsProject { get; }
        public abstract IPackage AsPackage { get; }
        public abstract IType AsType { get; }
        public abstract IMethod AsMethod { get; }
        public abstract IField AsField { get; }
        public abstract IMember AsMember { get; }
        public abstract IMember AsTypeOrMember { get; }
        public abstract ICodeElementParent AsCodeElementParent { get; }
        public abstract ICodeContainer AsCodeContainer { get; }
        public abstract IAnnotationTarget AsAnnotationTarget { get; }
    }

    /// <summary>
    /// Implements IType the same way IUserContract implements IUser: IsInScope is the only concrete
    /// member.
    /// </summary>
    internal abstract class ITypeContract : IType
    {
        /// <summary>
        /// Returns false for any argument and, as in IUserContract, cannot be overridden.
        /// </summary>
        public bool IsInScope(string scope) { return false; }

        /// <summary>
        /// TypesUsed and TypesUsingMe are sequences, while NbTypesUsed and NbTypesUsingMe further
        /// down are counts; no code here ties a count to the length of its sequence.
        /// </summary>
        public abstract IEnumerable<IType> TypesUsed { get; }
        public abstract int MaintainabilityIndex { get; }
        public abstract IEnumerable<IType> TypesUsingMe { get; }
        /// <summary>
        /// A nullable bool, so overrides have three possible results: true, false and null.
        /// </summary>
        public abstract bool? ContainsMethodDependencyCycle { get; }
        public abstract ISourceDecl SourceDecl { get; }
        public abstract IEnumerable<IType> DirectNestedTypes { get; }
        public abstract IEnumerable<IType> NestedTypes { get; }
        public abstract IEnumerable<IMethod> Constructors { get; }
        public abstract IEnumerable<IMethod> Methods { get; }
        /// <summary>
        /// These member names must match IType exactly, so renaming one here alone leaves IType
        /// unimplemented and the class fails to compile.
        /// </summary>
        public abstract IEnumerable<IMethod> MethodsAndContructors { get; }
        public abstract IEnumerable<IField> Fields { get; }
        public abstract IEnumerable<IMember> Members { get; }
        public abstract IMethod ClassConstructor { get; }
        public abstract IEnumerable<IMethod> StaticMethods { get; }
        public abstract IEnumerable<IField> StaticFields { get; }
        public abstract IEnumerable<IMember> StaticMembers { get; }
        public abstract IEnumerable<IMethod> InstanceMethods { get; }
        public abstract IEnumerable<IMethod> InstanceMethodsAndContructors { get; }
        public abstract IEnumerable<IField> InstanceFields { get; }
        public abstract IEnumerable<IMember> InstanceMembers { get; }
        public abstract IType BaseClass { get; }
        public abstract IEnumerable<IType> BaseClasses { get; }
        /// <summary>
        /// DeriveFrom returns a plain bool but DepthOfDeriveFrom a nullable ushort, so an override
        /// of the latter can return null where the former has no such option.
        /// </summary>
        public abstract bool DeriveFrom(IType baseClass);
        public abstract ushort? DepthOfDeriveFrom(IType baseClass);
        public abstract IEnumerable<IImportedIssue> Issues { get; }
        public abstract IEnumerable<IType> DirectDerivedTypes { get; }
        public abstract IEnumerable<IType> DerivedTypes { get; }
        public abstract bool Implement(IType @interface);
        public abstract IEnumerable<IType> InterfacesImplemented { get; }
        public abstract IEnumerable<IType> TypesThatImplementMe { get; }
        public abstract bool IsTypeForwaded { get; }
        public abstract string TypeForwadedDeclProjectName { get; }
        /// <summary>
        /// The metrics down to LCOMHS mix nullable and non-nullable types: NbInterfacesImplemented
        /// and NbTypesUsingMe must yield a value, and the others may yield null.
        /// </summary>
        public abstract uint? CyclomaticComplexity { get; }
        public abstract uint? BCCyclomaticComplexity { get; }
        public abstract ushort? SizeOfInst { get; }
        public abstract ushort? DepthOfInheritance { get; }
        public abstract ushort? NbChildren { get; }
        public abstract ushort NbInterfacesImplemented { get; }
        public abstract uint? NbTypesUsed { get; }
        public abstract uint NbTypesUsingMe { get; }
        public abstract ushort? ABT { get; }
        public abstract float? Rank { get; }
        public abstract float? LCOM { get; }
        public abstract float? LCOMHS { get; }
        /// <summary>
        /// The flags from IsGeneric to IsImmutable are plain bools with no null state, and nothing
        /// here makes IsClass, IsStructure, IsEnumeration, IsInterface and IsDelegate mutually
        /// exclusive.
        /// </summary>
        public abstract bool IsGeneric { get; }
        public abstract bool IsAbstract { get; }
        public abstract bool IsClass { get; }
        public abstract bool IsStructure { get; }
        public abstract bool IsEnumeration { get; }
        public abstract bool IsInterface { get; }
        public abstract bool IsDelegate { get; }
        public abstract bool IsExceptionClass { get; }
        public abstract bool IsAnnotationClass { get; }
        public abstract bool IsFinal { get; }
        public abstract bool IsNested { get; }
        public abstract bool IsSerializable { get; }
        public abstract bool IsUsingBoxing { get; }
        public abstract bool IsUsingUnboxing { get; }
        public abstract bool IsUsingPointers { get; }
        public abstract bool IsUsingPinning { get; }
        public abstract bool HasFinalizer { get; }
        public abstract bool IsImmutable { get; }
        public abstract Visibility Visibility { get; }
        public abstract Visibility OptimalVisibility { get; }
        public abstract string Name { get; }
        public abstract string SimpleName { get; }
        public abstract string FullName { get; }
        public abstract ICodeBase ParentCodeBase { get; }
        public abstract ICodeElementParent Parent { get; }
        public abstract IEnumerable<ICodeElementParent> Parents { get; }
        public abstract bool IsThirdParty { get; }
        public abstract bool SourceFileDeclAvailable { get; }
        public abstract IEnumerable<ISourceDecl> SourceDecls { get; }
        /// <summary>
        /// HasAnnotation is declared here but not in IUserContract, so only ITypeContract
        /// subclasses must provide it.
        /// </summary>
        public abstract bool HasAnnotation(IType attributeClass);
        public abstract bool IsUsedBy(ICodeElement codeElementUser);
        public abstract bool IsUsedByProject(IProject assemblyUser);
        public abstract bool IsUsedByPackage(IPackage namespaceUser);
        public abstract bool IsUsedByType(IType typeUser);
        public abstract bool IsUsedByMethod(IMethod methodUser);
        public abstract IType ParentType { get; }
        public abstract IPackage ParentPackage { get; }
        public abstract IProject ParentProject { get; }
        /// <summary>
        /// The visibility flags and the ShouldBePublic and CouldBe* members are independent
        /// abstract bools; nothing in this class derives them from Visibility or OptimalVisibility.
        /// </summary>
        public abstract bool IsPubliclyVisible { get; }
        public abstract bool IsPublic { get; }
        public abstract bool IsPrivate { get; }
        public abstract bool IsInternal { get; }
        public abstract bool IsProtected { get; }
        public abstract bool IsProtectedAndInternal { get; }
        public abstract bool IsProtectedOrInternal { get; }
        public abstract bool IsStatic { get; }
        public abstract bool IsSpecialName { get; }
        public abstract bool IsGeneratedByCompiler { get; }
        public abstract bool IsObsolete { get; }
        public abstract bool ShouldBePublic { get; }
        public abstract bool CouldBeInternal { get; }
        public abstract bool CouldBeInternalProtected { get; }
        public abstract bool CouldBeProtected { get; }
        public abstract bool CouldBePrivate { get; }
        public abstract uint? NbBCInstructions { get; }
        public abstract uint? NbLinesOfCode { get; }
        public abstract uint? NbLinesOfComment { get; }
        public abstract float? PercentageComment { get; }
        /// <summary>
        /// CoverageDataAvailable is a plain bool, while PercentageCoverage and the covered and
        /// uncovered line counts are nullable, so their overrides may return null.
        /// </summary>
        public abstract bool CoverageDataAvailable { get; }
        public abstract float? PercentageCoverage { get; }
        public abstract uint? NbLinesOfCodeCovered { get; }
        public abstract uint? NbLinesOfCodeNotCovered { get; }
        /// <summary>
        /// ITypeContract does not derive from IUserContract, so these IsUsing overloads must be
        /// declared again here.
        /// </summary>
        public abstract bool IsUsing(ICodeElement codeElementUsed);
        public abstract bool IsUsingProject(IProject assemblyUsed);
        public abstract bool IsUsingPackage(IPackage namespaceUsed);
        public abstract bool IsUsingType(IType typeUsed);
        public abstract bool IsUsingMethod(IMethod methodUsed);
        public abstract bool IsUsingField(IField fieldUsed);
        public abstract bool IsExcludedFromCoverage { get; }
        public abstract ushort? Level { get; }
        public abstract int UniqueID { get; }
        /// <summary>
        /// The four general children sequences are typed IEnumerable&lt;ICodeElement&gt;, while the
        /// Child* sequences after them use narrower element interfaces, with ChildTypesAndMembers
        /// sharing IMember with ChildMembers.
        /// </summary>
        public abstract IEnumerable<ICodeElement> DirectChildren { get; }
        public abstract IEnumerable<ICodeElement> MeAndDirectChildren { get; }
        public abstract IEnumerable<ICodeElement> RecursiveChildren { get; }
        public abstract IEnumerable<ICodeElement> MeAndRecursiveChildren { get; }
        public abstract IEnumerable<IPackage> ChildPackages { get; }
        public abstract IEnumerable<IType> ChildTypes { get; }
        public abstract IEnumerable<IMember> ChildTypesAndMembers { get; }
        public abstract IEnumerable<IMember> ChildMembers { get; }
        public abstract IEnumerable<IMethod> ChildMethods { get; }
        public abstract IEnumerable<IField> ChildFields { get; }
        public abstract uint? NbMethods { get; }
        public abstract uint? NbFields { get; }
        /// <summary>
        /// These are the same eleven Is* flags and eleven As* accessors as in IUserContract, with
        /// the same types, including AsTypeOrMember typed IMember.
        /// </summary>
        public abstract bool IsCodeBase { get; }
        public abstract bool IsProject { get; }
        public abstract bool IsPackage { get; }
        public abstract bool IsMethod { get; }
        public abstract bool IsType { get; }
        public abstract bool IsField { get; }
        public abstract bool IsMember { get; }
        public abstract bool IsTypeOrMember { get; }
        public abstract bool IsCodeElementParent { get; }
        public abstract bool IsCodeContainer { get; }
        public abstract bool IsAttributeTarget { get; }
        public abstract ICodeBase AsCodeBase { get; }
        public abstract IProject AsProject { get; }
        public abstract IPackage AsPackage { get; }
        public abstract IType AsType { get; }
        public abstract IMethod AsMethod { get; }
        public abstract IField AsField { get; }
        public abstract IMember AsMember { get; }
        public abstract IMember AsTypeOrMember { get; }
        public abstract ICodeElementParent AsCodeElementParent { get; }
        public abstract ICodeContainer AsCodeContainer { get; }
        public abstract IAnnotationTarget AsAnnotationTarget { get; }
    }

    /// <summary>
    /// Implements IUsed with abstract members only and, unlike the other two classes, has no
    /// IsInScope member.
    /// </summary>
    internal abstract class IUsedContract : IUsed
    {
        /// <summary>
        /// UniqueID is the only property; the other five members are the IsUsedBy methods, with the
        /// same signatures as in the two classes above.
        /// </summary>
        public abstract int UniqueID { get; }
        public abstract bool IsUsedBy(ICodeElement codeElementUser);
        public abstract bool IsUsedByProject(IProject assemblyUser);
        public abstract bool IsUsedByPackage(IPackage namespaceUser);
        public abstract bool IsUsedByType(IType typeUser);
        public abstract bool IsUsedByMethod(IMethod methodUser);
    }
}
