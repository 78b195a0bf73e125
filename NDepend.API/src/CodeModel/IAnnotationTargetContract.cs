/*
 * Declares an internal abstract class implementing IAnnotationTarget with every member abstract
 * except IsInScope. That public method implicitly implements the interface's IsInScope for this
 * class, taking the place of the interface's default body; both return false for any scope.
 * Because it is not virtual, subclasses cannot override it.
 */
namespace NDepend.CodeModel;

internal abstract class IAnnotationTargetContract : IAnnotationTarget
{
    // ICodeElement
    public abstract int UniqueID { get; }
    public abstract string Name { get; }
    public abstract string SimpleName { get; }
    public abstract string FullName { get; }
    public abstract ICodeBase ParentCodeBase { get; }
    /// <summary>
    /// Parent may be null; it is the only nullable reference member in the class.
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
    // IUsed
    public abstract bool IsUsedBy(ICodeElement codeElementUser);
    public abstract bool IsUsedByProject(IProject assemblyUser);
    public abstract bool IsUsedByPackage(IPackage namespaceUser);
    public abstract bool IsUsedByType(IType typeUser);
    public abstract bool IsUsedByMethod(IMethod methodUser);
    /// <summary>
    /// HasAnnotation is the only abstract member here declared by IAnnotationTarget itself; each
    /// subclass supplies the lookup against attributeClass.
    /// </summary>
    public abstract bool HasAnnotation(IType attributeClass);
    // IAnnotationTarget
    public bool IsInScope(string scope) { return false; }
}
