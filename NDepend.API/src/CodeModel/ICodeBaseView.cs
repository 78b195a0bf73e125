using System.Collections.Generic;

namespace NDepend.CodeModel {
   /// <summary>
   /// A view on a code base: the code base itself, a sub-set of its elements such as the
   /// application or the third-party code, or the just-my-code set.
   /// </summary>
   public interface ICodeBaseView {
      /// <summary>Gets the code base this view is a view on.</summary>
      ICodeBase CodeBase { get; }

      /// <summary>Gets a value indicating whether <paramref name="codeElement"/> is in this view.</summary>
      bool Contains(ICodeElement codeElement);

      /// <summary>Creates a new view holding the elements of this view that match <paramref name="predicate"/>.</summary>
      ICodeBaseView CreateSubView(System.Predicate<ICodeElement> predicate);

      IEnumerable<IProject> Projects { get; }
      IEnumerable<IPackage> Packages { get; }
      IEnumerable<IPackage> Namespaces { get; }
      IEnumerable<IType> Types { get; }
      IEnumerable<IMethod> Methods { get; }
      IEnumerable<IField> Fields { get; }
      IEnumerable<ICodeElement> CodeElements { get; }
      IEnumerable<ICodeElementParent> CodeElementParents { get; }
      IEnumerable<ICodeContainer> CodeContainers { get; }
      IEnumerable<IImportedIssue> ImportedIssues { get; }
      IEnumerable<IMember> Members { get; }
      IEnumerable<IMember> TypesAndMembers { get; }
      IEnumerable<IAnnotationTarget> AttributeTargets { get; }
   }
}
