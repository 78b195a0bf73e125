/*
 * Declares an internal abstract class for ICodeContainer that restates the identity, usage,
 * naming, kind and metric members as abstract for a subclass to implement. IsInScope is the one
 * concrete member: it returns false for any scope and, being non-virtual, cannot be overridden.
 * Compared with CodeElementParentContract it declares no child collections and no NbMethods or
 * NbFields.
 */
using System.Collections.Generic;

namespace NDepend.CodeModel;

internal abstract class ICodeContainerContract : ICodeContainer
{
    // IUsed
    public abstract int UniqueID { get; }
    public abstract bool IsUsedBy(ICodeElement codeElementUser);
    public abstract bool IsUsedByProject(IProject assemblyUser);
    public abstract bool IsUsedByPackage(IPackage namespaceUser);
    public abstract bool IsUsedByType(IType typeUser);
    public abstract bool IsUsedByMethod(IMethod methodUser);
    // ICodeElement
    public abstract string Name { get; }
    public abstract string SimpleName { get; }
    public abstract string FullName { get; }
    public abstract ICodeBase ParentCodeBase { get; }
    /// <summary>
    /// Nullable: a subclass may return null for an element without a parent.
    /// </summary>
    public abstract ICodeElementParent? Parent { get; }
    public abstract System.Collections.Generic.IEnumerable<ICodeElementParent> Parents { get; }
    public abstract bool IsThirdParty { get; }
    public abstract bool SourceFileDeclAvailable { get; }
    public abstract System.Collections.Generic.IEnumerable<ISourceDecl> SourceDecls { get; }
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
    /// <summary>
    /// Each AsX accessor here pairs with an IsX flag above; the result of an accessor whose flag is
    /// false is up to the subclass.
    /// </summary>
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
    // IUser
    public abstract bool IsUsing(ICodeElement codeElementUsed);
    public abstract bool IsUsingProject(IProject assemblyUsed);
    public abstract bool IsUsingPackage(IPackage namespaceUsed);
    public abstract bool IsUsingType(IType typeUsed);
    public abstract bool IsUsingMethod(IMethod methodUsed);
    public abstract bool IsUsingField(IField fieldUsed);
    public abstract bool IsExcludedFromCoverage { get; }
    /// <summary>
    /// Level is a nullable ushort, so null is available when no level applies.
    /// </summary>
    public abstract ushort? Level { get; }
    // IAnnotationTarget
    public bool IsInScope(string scope) { return false; }
    public abstract uint? NbBCInstructions { get; }
    public abstract uint? NbLinesOfCode { get; }
    public abstract uint? NbLinesOfComment { get; }
    public abstract float? PercentageComment { get; }
    public abstract uint? NbLinesOfCodeCovered { get; }
    public abstract uint? NbLinesOfCodeNotCovered { get; }
    /// <summary>
    /// MaintainabilityIndex is a non-nullable int among nullable metrics, so it always yields a
    /// number.
    /// </summary>
    public abstract int MaintainabilityIndex { get; }
    /// <summary>
    /// Nothing here links CoverageDataAvailable to the nullable coverage values around it, so
    /// callers should test each value for null.
    /// </summary>
    public abstract bool CoverageDataAvailable { get; }
    public abstract float? PercentageCoverage { get; }
}
