/*
 * Declares an internal abstract class for ICodeBaseView with all members abstract, covering the
 * owning CodeBase, a membership test, sub-view creation and typed element sequences. It holds no
 * state, so every answer comes from the subclass.
 */
using System.Collections.Generic;

namespace NDepend.CodeModel;

internal abstract class ICodeBaseViewContract : ICodeBaseView
{
    // ICodeBaseView
    public abstract ICodeBase CodeBase { get; }
    public abstract bool Contains(ICodeElement codeElement);
    public abstract ICodeBaseView CreateSubView(System.Predicate<ICodeElement> predicate);
    public abstract IEnumerable<IProject> Projects { get; }
    public abstract IEnumerable<IPackage> Packages { get; }
    /// <summary>
    /// Packages and Namespaces are both typed IEnumerable&lt;IPackage&gt;; the class does not say
    /// whether they yield the same elements.
    /// </summary>
    public abstract IEnumerable<IPackage> Namespaces { get; }
    public abstract IEnumerable<IType> Types { get; }
    public abstract IEnumerable<IMethod> Methods { get; }
    public abstract IEnumerable<IField> Fields { get; }
    public abstract IEnumerable<ICodeElement> CodeElements { get; }
    public abstract IEnumerable<ICodeElementParent> CodeElementParents { get; }
    public abstract IEnumerable<ICodeContainer> CodeContainers { get; }
    public abstract IEnumerable<IImportedIssue> ImportedIssues { get; }
    public abstract IEnumerable<IMember> Members { get; }
    public abstract IEnumerable<IMember> TypesAndMembers { get; }
    public abstract IEnumerable<IAnnotationTarget> AttributeTargets { get; }
}
