/*
 * Declares an internal abstract class for IProject that restates the code element, usage,
 * child-collection and metric members together with project-only members such as FilePath, Version
 * and several float? ratio members, all abstract. The using brings in IAbsoluteFilePath for
 * FilePath. IsInScope is the only member with a body and returns false for any scope.
 */
using NDepend.Path;

namespace NDepend.CodeModel;

/// <summary>
/// No fields or constructors are declared, so a subclass alone holds whatever state backs these
/// members.
/// </summary>
internal abstract class IProjectContract : IProject
{
    // IProject
    public abstract string Name { get; }
    public abstract string SimpleName { get; }
    public abstract string FullName { get; }
    public abstract ICodeBase ParentCodeBase { get; }
    public abstract ICodeElementParent? Parent { get; }
    public abstract System.Collections.Generic.IEnumerable<ICodeElementParent> Parents { get; }
    public abstract bool IsThirdParty { get; }
    public abstract bool SourceFileDeclAvailable { get; }
    public abstract System.Collections.Generic.IEnumerable<ISourceDecl> SourceDecls { get; }
    /// <summary>
    /// HasAnnotation is abstract; the subclass decides how attributeClass is matched against this
    /// project.
    /// </summary>
    public abstract bool HasAnnotation(IType attributeClass);
    public abstract uint? NbBCInstructions { get; }
    public abstract uint? NbLinesOfCode { get; }
    public abstract uint? NbLinesOfComment { get; }
    public abstract float? PercentageComment { get; }
    public abstract bool CoverageDataAvailable { get; }
    public abstract float? PercentageCoverage { get; }
    public abstract uint? NbLinesOfCodeCovered { get; }
    public abstract uint? NbLinesOfCodeNotCovered { get; }
    public abstract bool IsUsedBy(ICodeElement codeElementUser);
    public abstract bool IsUsedByProject(IProject assemblyUser);
    public abstract bool IsUsedByPackage(IPackage namespaceUser);
    public abstract bool IsUsedByType(IType typeUser);
    public abstract bool IsUsedByMethod(IMethod methodUser);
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
    /// Child members return IEnumerable sequences; the class fixes their element types but not
    /// their order or contents.
    /// </summary>
    public abstract System.Collections.Generic.IEnumerable<ICodeElement> DirectChildren { get; }
    public abstract System.Collections.Generic.IEnumerable<ICodeElement> MeAndDirectChildren { get; }
    public abstract System.Collections.Generic.IEnumerable<ICodeElement> RecursiveChildren { get; }
    public abstract System.Collections.Generic.IEnumerable<ICodeElement> MeAndRecursiveChildren { get; }
    public abstract System.Collections.Generic.IEnumerable<IPackage> ChildPackages { get; }
    public abstract System.Collections.Generic.IEnumerable<IType> ChildTypes { get; }
    public abstract System.Collections.Generic.IEnumerable<IMember> ChildTypesAndMembers { get; }
    public abstract System.Collections.Generic.IEnumerable<IMember> ChildMembers { get; }
    public abstract System.Collections.Generic.IEnumerable<IMethod> ChildMethods { get; }
    public abstract System.Collections.Generic.IEnumerable<IField> ChildFields { get; }
    public abstract uint? NbMethods { get; }
    public abstract uint? NbFields { get; }
    /// <summary>
    /// Each IsX flag has an AsX accessor of the matching interface type below; nothing here forces
    /// a subclass to keep a pair consistent.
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
    // IAnnotationTarget
    public bool IsInScope(string scope)
    {
        // Returns false for every scope, null included, and because the method is not virtual a
        // subclass cannot override this result.
        return false;
    }
    /// <summary>
    /// FilePath is nullable, so a subclass can return null when no file path is known.
    /// </summary>
    public abstract IAbsoluteFilePath? FilePath { get; }
    public abstract int MaintainabilityIndex { get; }
    /// <summary>
    /// Version is a nullable System.Version, letting a subclass report no version with null.
    /// </summary>
    public abstract System.Version? Version { get; }
    public abstract System.Collections.Generic.IEnumerable<IImportedIssue> ImportedIssues { get; }
    /// <summary>
    /// A nullable bool gives three states: true, false, and null when the subclass returns no
    /// answer.
    /// </summary>
    public abstract bool? ContainsPackageDependencyCycle { get; }
    /// <summary>
    /// ProjectsUsed and ProjectsUsingMe are separate abstract sequences, so the class does not
    /// guarantee that one mirrors the other.
    /// </summary>
    public abstract System.Collections.Generic.IEnumerable<IProject> ProjectsUsed { get; }
    public abstract System.Collections.Generic.IEnumerable<IProject> ProjectsUsingMe { get; }
    public abstract bool SourceFound { get; }
    /// <summary>
    /// NbTypes is uint? while NbPackages is ushort?, so a package count is capped at 65,535 by its
    /// type.
    /// </summary>
    public abstract uint? NbTypes { get; }
    public abstract ushort? NbPackages { get; }
    /// <summary>
    /// These ratio members are float? and may be null; their range is not enforced by this class.
    /// </summary>
    public abstract float? Abstractness { get; }
    public abstract float? Instability { get; }
    public abstract float? DistFromMainSeq { get; }
    public abstract float? NormDistFromMainSeq { get; }
    public abstract float? RelationalCohesion { get; }
    /// <summary>
    /// Both counts are uint?, matching NbTypes, so null again stands for a value not provided.
    /// </summary>
    public abstract uint? NbTypesUsingMe { get; }
    public abstract uint? NbTypesUsed { get; }
}
