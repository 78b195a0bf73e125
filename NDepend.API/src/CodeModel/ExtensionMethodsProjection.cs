/*
 * Gives sequences of code-model elements (IProject, IPackage, IType, IMethod, IField, IMember and
 * the general element interfaces) extension methods that map them to other sequences of code
 * elements or sort them, but does none of that work itself. Every public method runs the same two
 * steps: it calls APIInitializer.EnsureAPIInitialized() and then passes its argument to the
 * matching member of the static s_ExtensionMethodsDelegatedImpl field, returning that result as it
 * is. The field's type is the nested IExtensionMethodsProjection interface, which has one member
 * per public method with the same name, parameter type and return type, so the two must change
 * together. That field is the only state the class shares, and the class reads it but never
 * assigns it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using NDepend.ReservedLowLevel;

namespace NDepend.CodeModel
{
   /// <summary>
   /// Every public method here extends a sequence and has the same two-statement body. Adding one
   /// therefore means adding a wrapper here, a matching member in IExtensionMethodsProjection and
   /// an implementation of it. Results pass straight through: this class does no null check,
   /// copying, filtering or sorting of its own, so the behaviour on null, empty or duplicate input
   /// is whatever the implementation does.
   /// </summary>
   public static class ExtensionMethodsProjection
   {
      /// <summary>
      /// Every wrapper reads this field, and no code in this class assigns it, so its value must be
      /// stored from elsewhere in the assembly. Each wrapper reads it only after
      /// EnsureAPIInitialized returns, so any setup that call does comes first; if the field is
      /// still null at that point, the forwarding call throws NullReferenceException.
      /// EditorBrowsableState.Never keeps editors from offering the field in completion lists,
      /// while access is still set by the internal modifier.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      internal static IExtensionMethodsProjection s_ExtensionMethodsDelegatedImpl;

      /// <summary>See <see cref="IProject.ChildPackages"/></summary>
      public static IEnumerable<IPackage> ChildPackages(this IEnumerable<IProject> assemblies)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ChildPackages(assemblies); }

      /// <summary>See <see cref="IProject.UsAndChildPackages"/></summary>
      public static IEnumerable<ICodeElementParent> UsAndChildPackages(this IEnumerable<IProject> assemblies)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndChildPackages(assemblies); }

      /// <summary>See <see cref="IProject.ChildTypes"/></summary>
      public static IEnumerable<IType> ChildTypes(this IEnumerable<IProject> assemblies)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ChildTypes(assemblies); }

      /// <summary>See <see cref="IProject.UsAndChildTypes"/></summary>
      public static IEnumerable<ICodeElementParent> UsAndChildTypes(this IEnumerable<IProject> assemblies)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndChildTypes(assemblies); }

      /// <summary>See <see cref="IProject.ChildMethods"/></summary>
      public static IEnumerable<IMethod> ChildMethods(this IEnumerable<IProject> assemblies)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ChildMethods(assemblies); }

      /// <summary>See <see cref="IProject.UsAndChildMethods"/></summary>
      public static IEnumerable<ICodeContainer> UsAndChildMethods(this IEnumerable<IProject> assemblies)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndChildMethods(assemblies); }

      /// <summary>See <see cref="IProject.ChildFields"/></summary>
      public static IEnumerable<IField> ChildFields(this IEnumerable<IProject> assemblies)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ChildFields(assemblies); }

      /// <summary>See <see cref="IProject.UsAndChildFields"/></summary>
      public static IEnumerable<IAnnotationTarget> UsAndChildFields(this IEnumerable<IProject> assemblies)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndChildFields(assemblies); }

      /// <summary>Extends <see cref="IProject"/> with <see cref="IProject.ChildPackagesAndChildTypes"/></summary>
      public static IEnumerable<ICodeElementParent> ChildPackagesAndTypes(this IEnumerable<IProject> assemblies)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ChildPackagesAndTypes(assemblies); }

      /// <summary>Extends <see cref="IProject"/> with <see cref="IProject.UsAndChildPackagesAndChildTypes"/></summary>
      public static IEnumerable<ICodeElementParent> UsAndChildPackagesAndTypes(this IEnumerable<IProject> assemblies)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndChildPackagesAndTypes(assemblies); }

      /// <summary>Extends <see cref="IProject"/> with <see cref="IProject.ChildPackagesAndChildTypesAndChildMembers"/></summary>
      public static IEnumerable<ICodeElement> ChildPackagesTypesAndMembers(this IEnumerable<IProject> assemblies)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ChildPackagesTypesAndMembers(assemblies); }

      /// <summary>Extends <see cref="IProject"/> with <see cref="IProject.UsAndChildPackagesAndChildTypesAndChildMembers"/></summary>
      public static IEnumerable<ICodeElement> UsAndChildPackagesTypesAndMembers(this IEnumerable<IProject> assemblies)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndChildPackagesTypesAndMembers(assemblies); }

      /// <summary>Extends <see cref="IProject"/> with <see cref="IProject.ChildTypesAndChildMembers"/></summary>
      public static IEnumerable<IMember> ChildTypesAndMembers(this IEnumerable<IProject> assemblies)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ChildTypesAndMembers(assemblies); }

      /// <summary>Extends <see cref="IProject"/> with <see cref="IProject.UsAndChildTypesAndChildMembers"/></summary>
      public static IEnumerable<IAnnotationTarget> UsAndChildTypesAndMembers(this IEnumerable<IProject> assemblies)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndChildTypesAndMembers(assemblies); }

      /// <summary>Extends <see cref="IProject"/> with <see cref="IProject.ChildMembers()"/></summary>
      public static IEnumerable<IMember> ChildMembers(this IEnumerable<IProject> assemblies)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ChildMembers(assemblies); }

      /// <summary>Extends <see cref="IProject"/> with <see cref="IProject.UsAndChildMembers()"/></summary>
      public static IEnumerable<IAnnotationTarget> UsAndChildMembers(this IEnumerable<IProject> assemblies)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndChildMembers(assemblies); }

      /// <summary>Extends <see cref="IField"/> with <see cref="ICodeElement.ParentProjects"/></summary>
      public static IEnumerable<IProject> ParentProjects(this IEnumerable<IField> fields)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentProjects(fields); }

      /// <summary>Extends <see cref="IField"/> with <see cref="ICodeElement.UsAndParentProjects"/></summary>
      public static IEnumerable<IAnnotationTarget> UsAndParentProjects(this IEnumerable<IField> fields)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentProjects(fields); }

      /// <summary>Extends <see cref="IField"/> with <see cref="ICodeElement.ParentPackages"/></summary>
      public static IEnumerable<IPackage> ParentPackages(this IEnumerable<IField> fields)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentPackages(fields); }

      /// <summary>Extends <see cref="IField"/> with <see cref="ICodeElement.UsAndParentPackages"/></summary>
      public static IEnumerable<ICodeElement> UsAndParentPackages(this IEnumerable<IField> fields)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentPackages(fields); }

      /// <summary>Extends <see cref="IField"/> with <see cref="IField.ParentTypes"/></summary>
      public static IEnumerable<IType> ParentTypes(this IEnumerable<IField> fields)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentTypes(fields); }

      /// <summary>Extends <see cref="IField"/> with <see cref="IField.UsAndParentTypes"/></summary>
      public static IEnumerable<IMember> UsAndParentTypes(this IEnumerable<IField> fields)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentTypes(fields); }

      /// <summary>Extends <see cref="IField"/> with <see cref="ICodeElement.ParentProjectsPackagesAndTypes"/></summary>
      public static IEnumerable<ICodeElementParent> ParentProjectsPackagesAndTypes(this IEnumerable<IField> fields)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentProjectsPackagesAndTypes(fields); }

      /// <summary>Extends <see cref="IField"/> with <see cref="ICodeElement.UsAndParentProjectsPackagesAndTypes"/></summary>
      public static IEnumerable<ICodeElement> UsAndParentProjectsPackagesAndTypes(this IEnumerable<IField> fields)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentProjectsPackagesAndTypes(fields); }

      /// <summary>Extends <see cref="IField"/> with <see cref="ICodeElement.ParentProjectsAndParentPackages"/></summary>
      public static IEnumerable<ICodeElementParent> ParentProjectsAndPackages(this IEnumerable<IField> fields)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentProjectsAndPackages(fields); }

      /// <summary>Extends <see cref="IField"/> with <see cref="ICodeElement.UsAndParentProjectsAndUsAndParentPackages"/></summary>
      public static IEnumerable<ICodeElement> UsAndParentProjectsAndPackages(this IEnumerable<IField> fields)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentProjectsAndPackages(fields); }

      /// <summary>Extends <see cref="IMember"/> with <see cref="ICodeElement.ParentProjects"/></summary>
      public static IEnumerable<IProject> ParentProjects(this IEnumerable<IMember> members)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentProjects(members); }

      /// <summary>Extends <see cref="IMember"/> with <see cref="ICodeElement.UsAndParentProjects"/></summary>
      public static IEnumerable<IAnnotationTarget> UsAndParentProjects(this IEnumerable<IMember> members)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentProjects(members); }

      /// <summary>Extends <see cref="IMember"/> with <see cref="ICodeElement.ParentPackages"/></summary>
      public static IEnumerable<IPackage> ParentPackages(this IEnumerable<IMember> members)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentPackages(members); }

      /// <summary>Extends <see cref="IMember"/> with <see cref="ICodeElement.UsAndParentPackages"/></summary>
      public static IEnumerable<ICodeElement> UsAndParentPackages(this IEnumerable<IMember> members)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentPackages(members); }

      /// <summary>Extends <see cref="IMember"/> with <see cref="IMember.ParentTypes"/></summary>
      public static IEnumerable<IType> ParentTypes(this IEnumerable<IMember> members)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentTypes(members); }

      /// <summary>Extends <see cref="IMember"/> with <see cref="IMember.UsAndParentTypes"/></summary>
      public static IEnumerable<IMember> UsAndParentTypes(this IEnumerable<IMember> members)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentTypes(members); }

      /// <summary>Extends <see cref="IMember"/> with <see cref="ICodeElement.ParentProjectsPackagesAndTypes"/></summary>
      public static IEnumerable<ICodeElementParent> ParentProjectsPackagesAndTypes(this IEnumerable<IMember> members)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentProjectsPackagesAndTypes(members); }

      /// <summary>Extends <see cref="IMember"/> with <see cref="ICodeElement.UsAndParentProjectsPackagesAndTypes"/></summary>
      public static IEnumerable<ICodeElement> UsAndParentProjectsPackagesAndTypes(this IEnumerable<IMember> members)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentProjectsPackagesAndTypes(members); }

      /// <summary>Extends <see cref="IMember"/> with <see cref="ICodeElement.ParentProjectsAndParentPackages"/></summary>
      public static IEnumerable<ICodeElementParent> ParentProjectsAndPackages(this IEnumerable<IMember> members)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentProjectsAndPackages(members); }

      /// <summary>Extends <see cref="IMember"/> with <see cref="ICodeElement.UsAndParentProjectsAndUsAndParentPackages"/></summary>
      public static IEnumerable<ICodeElement> UsAndParentProjectsAndPackages(this IEnumerable<IMember> members)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentProjectsAndPackages(members); }

      /// <summary>Extends <see cref="IMethod"/> with <see cref="ICodeElement.ParentProjects"/></summary>
      public static IEnumerable<IProject> ParentProjects(this IEnumerable<IMethod> methods)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentProjects(methods); }

      /// <summary>Extends <see cref="IMethod"/> with <see cref="ICodeElement.UsAndParentProjects"/></summary>
      public static IEnumerable<ICodeContainer> UsAndParentProjects(this IEnumerable<IMethod> methods)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentProjects(methods); }

      /// <summary>Extends <see cref="IMethod"/> with <see cref="ICodeElement.ParentPackages"/></summary>
      public static IEnumerable<IPackage> ParentPackages(this IEnumerable<IMethod> methods)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentPackages(methods); }

      /// <summary>Extends <see cref="IMethod"/> with <see cref="ICodeElement.UsAndParentPackages"/></summary>
      public static IEnumerable<ICodeContainer> UsAndParentPackages(this IEnumerable<IMethod> methods)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentPackages(methods); }

      /// <summary>Extends <see cref="IMethod"/> with ParentTypes</summary>
      public static IEnumerable<IType> ParentTypes(this IEnumerable<IMethod> methods)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentTypes(methods); }

      /// <summary>Extends <see cref="IMethod"/> with <see cref="IMethod.UsAndParentTypes"/></summary>
      public static IEnumerable<ICodeContainer> UsAndParentTypes(this IEnumerable<IMethod> methods)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentTypes(methods); }

      /// <summary>Extends <see cref="IMethod"/> with <see cref="ICodeElement.ParentProjectsPackagesAndTypes"/></summary>
      public static IEnumerable<ICodeElementParent> ParentProjectsPackagesAndTypes(this IEnumerable<IMethod> methods)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentProjectsPackagesAndTypes(methods); }

      /// <summary>Extends <see cref="IMethod"/> with <see cref="ICodeElement.UsAndParentProjectsPackagesAndTypes"/></summary>
      public static IEnumerable<ICodeContainer> UsAndParentProjectsPackagesAndTypes(this IEnumerable<IMethod> methods)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentProjectsPackagesAndTypes(methods); }

      /// <summary>Extends <see cref="IMethod"/> with <see cref="ICodeElement.ParentProjectsAndPackages"/></summary>
      public static IEnumerable<ICodeElementParent> ParentProjectsAndPackages(this IEnumerable<IMethod> methods)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentProjectsAndPackages(methods); }

      /// <summary>Extends <see cref="IMethod"/> with <see cref="ICodeElement.UsAndParentProjectsAndPackages"/></summary>
      public static IEnumerable<ICodeContainer> UsAndParentProjectsAndPackages(this IEnumerable<IMethod> methods)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentProjectsAndPackages(methods); }

      /// <summary>Extends <see cref="IPackage"/> with <see cref="IPackage.ParentProjects"/></summary>
      public static IEnumerable<IProject> ParentProjects(this IEnumerable<IPackage> namespaces)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentProjects(namespaces); }

      /// <summary>Extends <see cref="IPackage"/> with <see cref="IPackage.UsAndParentProjects"/></summary>
      public static IEnumerable<ICodeElementParent> UsAndParentProjects(this IEnumerable<IPackage> namespaces)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentProjects(namespaces); }

      /// <summary>Extends <see cref="IPackage"/> with <see cref="IPackage.ChildTypes"/></summary>
      public static IEnumerable<IType> ChildTypes(this IEnumerable<IPackage> namespaces)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ChildTypes(namespaces); }

      /// <summary>Extends <see cref="IPackage"/> with <see cref="IPackage.UsAndChildTypes"/></summary>
      public static IEnumerable<ICodeElementParent> UsAndChildTypes(this IEnumerable<IPackage> namespaces)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndChildTypes(namespaces); }

      /// <summary>Extends <see cref="IPackage"/> with <see cref="IPackage.UsAndParentProjectsAndChildTypes"/></summary>
      public static IEnumerable<ICodeElementParent> UsAndParentProjectsAndChildTypes(this IEnumerable<IPackage> namespaces)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentProjectsAndChildTypes(namespaces); }

      /// <summary>Extends <see cref="IPackage"/> with <see cref="IPackage.ChildMethods"/></summary>
      public static IEnumerable<IMethod> ChildMethods(this IEnumerable<IPackage> namespaces)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ChildMethods(namespaces); }

      /// <summary>Extends <see cref="IPackage"/> with <see cref="IPackage.UsAndChildMethods"/></summary>
      public static IEnumerable<ICodeContainer> UsAndChildMethods(this IEnumerable<IPackage> namespaces)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndChildMethods(namespaces); }

      /// <summary>Extends <see cref="IPackage"/> with <see cref="IPackage.ChildFields"/></summary>
      public static IEnumerable<IField> ChildFields(this IEnumerable<IPackage> namespaces)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ChildFields(namespaces); }

      /// <summary>Extends <see cref="IPackage"/> with <see cref="IPackage.UsAndChildFields"/></summary>
      public static IEnumerable<ICodeElement> UsAndChildFields(this IEnumerable<IPackage> namespaces)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndChildFields(namespaces); }

      /// <summary>Extends <see cref="IPackage"/> with <see cref="IPackage.ChildTypesAndChildMembers"/></summary>
      public static IEnumerable<IMember> ChildTypesAndMembers(this IEnumerable<IPackage> namespaces)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ChildTypesAndMembers(namespaces); }

      /// <summary>Extends <see cref="IPackage"/> with <see cref="IPackage.UsAndChildTypesAndChildMembers"/></summary>
      public static IEnumerable<ICodeElement> UsAndChildTypesAndMembers(this IEnumerable<IPackage> namespaces)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndChildTypesAndMembers(namespaces); }

      /// <summary>Extends <see cref="IPackage"/> with <see cref="IPackage.ChildMembers()"/></summary>
      public static IEnumerable<IMember> ChildMembers(this IEnumerable<IPackage> namespaces)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ChildMembers(namespaces); }

      /// <summary>Extends <see cref="IPackage"/> with <see cref="IPackage.UsAndChildMembers()"/></summary>
      public static IEnumerable<ICodeElement> UsAndChildMembers(this IEnumerable<IPackage> namespaces)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndChildMembers(namespaces); }

      /// <summary>Sorts <paramref name="codeElements"/> using <see cref="ICodeElement.CompareByHierarchyTo(ICodeElement)"/></summary>
      public static IEnumerable<ICodeElement> OrderByHierarchy(this IEnumerable<ICodeElement> codeElements)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.OrderByHierarchy(codeElements); }

      /// <summary>Sorts <paramref name="codeElementParents"/> using <see cref="ICodeElement.CompareByHierarchyTo(ICodeElement)"/></summary>
      public static IEnumerable<ICodeElementParent> OrderByHierarchy(this IEnumerable<ICodeElementParent> codeElementParents)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.OrderByHierarchy(codeElementParents); }

      /// <summary>Sorts <paramref name="codeContainers"/> using <see cref="ICodeElement.CompareByHierarchyTo(ICodeElement)"/></summary>
      public static IEnumerable<ICodeContainer> OrderByHierarchy(this IEnumerable<ICodeContainer> codeContainers)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.OrderByHierarchy(codeContainers); }

      /// <summary>Sorts <paramref name="members"/> using <see cref="ICodeElement.CompareByHierarchyTo(ICodeElement)"/></summary>
      public static IEnumerable<IMember> OrderByHierarchy(this IEnumerable<IMember> members)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.OrderByHierarchy(members); }

      /// <summary>Sorts <paramref name="attributeTargets"/> using <see cref="ICodeElement.CompareByHierarchyTo(ICodeElement)"/></summary>
      public static IEnumerable<IAnnotationTarget> OrderByHierarchy(this IEnumerable<IAnnotationTarget> attributeTargets)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.OrderByHierarchy(attributeTargets); }

      /// <summary>Extends <see cref="IType"/> with <see cref="ICodeElement.ParentProjects"/></summary>
      public static IEnumerable<IProject> ParentProjects(this IEnumerable<IType> types)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentProjects(types); }

      /// <summary>Extends <see cref="IType"/> with <see cref="ICodeElement.UsAndParentProjects"/></summary>
      public static IEnumerable<ICodeElementParent> UsAndParentProjects(this IEnumerable<IType> types)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentProjects(types); }

      /// <summary>Extends <see cref="IType"/> with <see cref="ICodeElement.ParentPackages"/></summary>
      public static IEnumerable<IPackage> ParentPackages(this IEnumerable<IType> types)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentPackages(types); }

      /// <summary>Extends <see cref="IType"/> with <see cref="ICodeElement.UsAndParentPackages"/></summary>
      public static IEnumerable<ICodeElementParent> UsAndParentPackages(this IEnumerable<IType> types)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentPackages(types); }

      /// <summary>Extends <see cref="IType"/> with <see cref="IType.ChildMethods"/></summary>
      public static IEnumerable<IMethod> ChildMethods(this IEnumerable<IType> types)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ChildMethods(types); }

      /// <summary>Extends <see cref="IType"/> with <see cref="IType.UsAndChildMethods"/></summary>
      public static IEnumerable<ICodeContainer> UsAndChildMethods(this IEnumerable<IType> types)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndChildMethods(types); }

      /// <summary>Extends <see cref="IType"/> with <see cref="IType.ChildFields()"/></summary>
      public static IEnumerable<IField> ChildFields(this IEnumerable<IType> types)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ChildFields(types); }

      /// <summary>Extends <see cref="IType"/> with UsAndChildFields</summary>
      public static IEnumerable<IMember> UsAndChildFields(this IEnumerable<IType> types)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndChildFields(types); }

      /// <summary>Extends <see cref="IType"/> with <see cref="ICodeElement.ParentProjectsAndParentPackages"/></summary>
      public static IEnumerable<ICodeElementParent> ParentProjectsAndPackages(this IEnumerable<IType> types)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentProjectsAndPackages(types); }

      /// <summary>Extends <see cref="IType"/> with <see cref="ICodeElement.UsAndParentProjectsAndUsAndParentPackages"/></summary>
      public static IEnumerable<ICodeElementParent> UsAndParentProjectsAndPackages(this IEnumerable<IType> types)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentProjectsAndPackages(types); }

      /// <summary>Extends <see cref="IType"/> with <see cref="IType.ChildMembers()"/></summary>
      public static IEnumerable<IMember> ChildMembers(this IEnumerable<IType> types)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ChildMembers(types); }

      /// <summary>Extends <see cref="IType"/> with <see cref="IType.UsAndChildMembers()"/></summary>
      public static IEnumerable<IMember> UsAndChildMembers(this IEnumerable<IType> types)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndChildMembers(types); }

      /// <summary>Extends <see cref="IType"/> with <see cref="IType.UsAndParentProjectsAndPackagesAndChildMembers"/></summary>
      public static IEnumerable<ICodeElement> UsAndParentProjectsAndPackagesAndChildMembers(this IEnumerable<IType> types)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndParentProjectsAndPackagesAndChildMembers(types); }

      /// <summary>Extends <see cref="IType"/> with ChildTypes</summary>
      public static IEnumerable<IType> NestedTypes(this IEnumerable<IType> types)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.NestedTypes(types); }

      /// <summary>Extends <see cref="IType"/> with <see cref="IType.ParentTypes"/></summary>
      public static IEnumerable<IType> ParentTypes(this IEnumerable<IType> types)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.ParentTypes(types); }

      /// <summary>Extends <see cref="IType"/> with <see cref="IType.UsAndOurNestedTypes"/></summary>
      public static IEnumerable<IType> UsAndOurNestedTypes(this IEnumerable<IType> types)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndOurNestedTypes(types); }

      /// <summary>Extends <see cref="IType"/> with <see cref="IType.UsAndOurParentTypes"/></summary>
      public static IEnumerable<IType> UsAndOurParentTypes(this IEnumerable<IType> types)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndOurParentTypes(types); }

      /// <summary>Extends <see cref="IType"/> with <see cref="IType.UsAndOurParentTypesAndOurNestedTypes"/></summary>
      public static IEnumerable<IType> UsAndOurParentTypesAndOurNestedTypes(this IEnumerable<IType> types)
      { APIInitializer.EnsureAPIInitialized(); return s_ExtensionMethodsDelegatedImpl.UsAndOurParentTypesAndOurNestedTypes(types); }

      /// <summary>
      /// Sets out what the object in s_ExtensionMethodsDelegatedImpl must provide: one member per
      /// public wrapper above, with the same name, parameter type and return type, so each wrapper
      /// can return the result unchanged with no cast. Members that share a name differ only in the
      /// element type of their sequence parameter. Which member runs is therefore fixed at compile
      /// time by the wrapper overload that the caller's code binds to.
      /// </summary>
      internal interface IExtensionMethodsProjection
      {

		/// <summary>
		/// Only IProject input has a member of this name, so the public ChildPackages wrapper has a
		/// single target. Its IPackage result fits the IPackage members below, so
		/// projects.ChildPackages().ChildTypes() binds to the IPackage overload of ChildTypes.
		/// </summary>
		IEnumerable<IPackage> ChildPackages(IEnumerable<IProject> assemblies);
		/// <summary>
		/// Returns ICodeElementParent rather than IPackage, so the result chains into members that
		/// take that type, such as OrderByHierarchy(IEnumerable&lt;ICodeElementParent&gt;), and not
		/// into the IPackage overloads.
		/// </summary>
		IEnumerable<ICodeElementParent> UsAndChildPackages(IEnumerable<IProject> assemblies);
		/// <summary>
		/// One of two ChildTypes overloads; the other takes IPackage sequences, and the compiler
		/// picks between them by the static element type of the argument. The IType result chains
		/// into the IType members, for example ChildMethods.
		/// </summary>
		IEnumerable<IType> ChildTypes(IEnumerable<IProject> assemblies);
		/// <summary>
		/// Has the same ICodeElementParent element type as the IPackage overload of
		/// UsAndChildTypes, so both results feed the same OrderByHierarchy overload.
		/// </summary>
		IEnumerable<ICodeElementParent> UsAndChildTypes(IEnumerable<IProject> assemblies);
		/// <summary>
		/// ChildMethods exists for IProject, IPackage and IType input and returns IMethod each
		/// time, so each of them chains into the IMethod members such as ParentTypes.
		/// </summary>
		IEnumerable<IMethod> ChildMethods(IEnumerable<IProject> assemblies);
		/// <summary>
		/// Returns ICodeContainer, the element type of all three UsAndChildMethods overloads and of
		/// every Us member that takes IMethod input.
		/// </summary>
		IEnumerable<ICodeContainer> UsAndChildMethods(IEnumerable<IProject> assemblies);
		/// <summary>
		/// ChildFields returns IField for each of its three input types, IProject, IPackage and
		/// IType, and its result chains into the IField members.
		/// </summary>
		IEnumerable<IField> ChildFields(IEnumerable<IProject> assemblies);
		/// <summary>
		/// The element type of UsAndChildFields changes with the input: IAnnotationTarget here,
		/// ICodeElement for IPackage and IMember for IType. Code that switches from one overload to
		/// another may need a different result type.
		/// </summary>
		IEnumerable<IAnnotationTarget> UsAndChildFields(IEnumerable<IProject> assemblies);
		/// <summary>
		/// Exists only for IProject input, with no IPackage or IType counterpart, and returns
		/// ICodeElementParent rather than IPackage or IType.
		/// </summary>
		IEnumerable<ICodeElementParent> ChildPackagesAndTypes(IEnumerable<IProject> assemblies);
		/// <summary>
		/// Has the same ICodeElementParent element type as ChildPackagesAndTypes, so both feed
		/// OrderByHierarchy(IEnumerable&lt;ICodeElementParent&gt;).
		/// </summary>
		IEnumerable<ICodeElementParent> UsAndChildPackagesAndTypes(IEnumerable<IProject> assemblies);
		/// <summary>
		/// Returns ICodeElement, which matches the parameter of
		/// OrderByHierarchy(IEnumerable&lt;ICodeElement&gt;), so the result can be sorted with no
		/// conversion.
		/// </summary>
		IEnumerable<ICodeElement> ChildPackagesTypesAndMembers(IEnumerable<IProject> assemblies);
		/// <summary>
		/// Like the member above, exists only for IProject input and is typed ICodeElement; neither
		/// name has an overload for another input type.
		/// </summary>
		IEnumerable<ICodeElement> UsAndChildPackagesTypesAndMembers(IEnumerable<IProject> assemblies);
		/// <summary>
		/// ChildTypesAndMembers returns IMember for both IProject and IPackage input, so its result
		/// chains into the IMember members such as ParentTypes(IEnumerable&lt;IMember&gt;).
		/// </summary>
		IEnumerable<IMember> ChildTypesAndMembers(IEnumerable<IProject> assemblies);
		/// <summary>
		/// Returns IAnnotationTarget, while the IPackage overload of UsAndChildTypesAndMembers
		/// returns ICodeElement.
		/// </summary>
		IEnumerable<IAnnotationTarget> UsAndChildTypesAndMembers(IEnumerable<IProject> assemblies);
		/// <summary>
		/// ChildMembers returns IMember for IProject, IPackage and IType input alike.
		/// </summary>
		IEnumerable<IMember> ChildMembers(IEnumerable<IProject> assemblies);
		/// <summary>
		/// Its IAnnotationTarget element type matches
		/// OrderByHierarchy(IEnumerable&lt;IAnnotationTarget&gt;); the IPackage and IType overloads
		/// of UsAndChildMembers return ICodeElement and IMember instead.
		/// </summary>
		IEnumerable<IAnnotationTarget> UsAndChildMembers(IEnumerable<IProject> assemblies);
		/// <summary>
		/// Starts the IPackage group, reached through wrappers whose parameter is named namespaces.
		/// ParentProjects has five overloads, for IPackage, IType, IMethod, IField and IMember, and
		/// each returns IProject, which chains back into the IProject members.
		/// </summary>
		IEnumerable<IProject> ParentProjects(IEnumerable<IPackage> namespaces);
		/// <summary>
		/// UsAndParentProjects returns ICodeElementParent for IPackage and IType input,
		/// ICodeContainer for IMethod input and IAnnotationTarget for IField and IMember input.
		/// </summary>
		IEnumerable<ICodeElementParent> UsAndParentProjects(IEnumerable<IPackage> namespaces);
		/// <summary>
		/// The second ChildTypes overload: an argument typed IEnumerable&lt;IPackage&gt; binds here
		/// rather than to the IProject overload.
		/// </summary>
		IEnumerable<IType> ChildTypes(IEnumerable<IPackage> namespaces);
		/// <summary>
		/// Has the same return type as the IProject overload of UsAndChildTypes.
		/// </summary>
		IEnumerable<ICodeElementParent> UsAndChildTypes(IEnumerable<IPackage> namespaces);
		/// <summary>
		/// The only member that pairs parent projects with child types, and it exists only for
		/// IPackage input.
		/// </summary>
		IEnumerable<ICodeElementParent> UsAndParentProjectsAndChildTypes(IEnumerable<IPackage> namespaces);
		/// <summary>
		/// Returns IMethod, the same result type as the IProject and IType overloads of
		/// ChildMethods.
		/// </summary>
		IEnumerable<IMethod> ChildMethods(IEnumerable<IPackage> namespaces);
		/// <summary>
		/// Returns ICodeContainer, which matches
		/// OrderByHierarchy(IEnumerable&lt;ICodeContainer&gt;).
		/// </summary>
		IEnumerable<ICodeContainer> UsAndChildMethods(IEnumerable<IPackage> namespaces);
		/// <summary>
		/// Returns IField, like the other two ChildFields overloads.
		/// </summary>
		IEnumerable<IField> ChildFields(IEnumerable<IPackage> namespaces);
		/// <summary>
		/// Returns ICodeElement, unlike the IProject overload, which returns IAnnotationTarget, and
		/// the IType overload, which returns IMember.
		/// </summary>
		IEnumerable<ICodeElement> UsAndChildFields(IEnumerable<IPackage> namespaces);
		/// <summary>
		/// Returns IMember, the same as the IProject overload of ChildTypesAndMembers; there is no
		/// IType overload of this name.
		/// </summary>
		IEnumerable<IMember> ChildTypesAndMembers(IEnumerable<IPackage> namespaces);
		/// <summary>
		/// Typed ICodeElement, so its result fits
		/// OrderByHierarchy(IEnumerable&lt;ICodeElement&gt;).
		/// </summary>
		IEnumerable<ICodeElement> UsAndChildTypesAndMembers(IEnumerable<IPackage> namespaces);
		/// <summary>
		/// Returns IMember, so the result chains into the IMember members below.
		/// </summary>
		IEnumerable<IMember> ChildMembers(IEnumerable<IPackage> namespaces);
		/// <summary>
		/// Uses ICodeElement here, against IAnnotationTarget for IProject input and IMember for
		/// IType input.
		/// </summary>
		IEnumerable<ICodeElement> UsAndChildMembers(IEnumerable<IPackage> namespaces);
		/// <summary>
		/// Starts the IType group, the largest one with eighteen members, five of which exist for
		/// no other input type. This ParentProjects returns IProject, as every ParentProjects
		/// overload does.
		/// </summary>
		IEnumerable<IProject> ParentProjects(IEnumerable<IType> types);
		/// <summary>
		/// Returns ICodeElementParent, the same element type as the IPackage overload.
		/// </summary>
		IEnumerable<ICodeElementParent> UsAndParentProjects(IEnumerable<IType> types);
		/// <summary>
		/// ParentPackages has four overloads, for IType, IMethod, IField and IMember input, and
		/// each returns IPackage, which chains into the IPackage members.
		/// </summary>
		IEnumerable<IPackage> ParentPackages(IEnumerable<IType> types);
		/// <summary>
		/// Returns ICodeElementParent for IType input; the IMethod overload of UsAndParentPackages
		/// returns ICodeContainer, and the IField and IMember overloads return ICodeElement.
		/// </summary>
		IEnumerable<ICodeElementParent> UsAndParentPackages(IEnumerable<IType> types);
		/// <summary>
		/// The third ChildMethods overload; arguments typed IEnumerable&lt;IType&gt; bind here.
		/// </summary>
		IEnumerable<IMethod> ChildMethods(IEnumerable<IType> types);
		/// <summary>
		/// Returns ICodeContainer, as the other UsAndChildMethods overloads do.
		/// </summary>
		IEnumerable<ICodeContainer> UsAndChildMethods(IEnumerable<IType> types);
		/// <summary>
		/// Returns IField, so the result chains into the IField members, for example
		/// ParentPackages(IEnumerable&lt;IField&gt;).
		/// </summary>
		IEnumerable<IField> ChildFields(IEnumerable<IType> types);
		/// <summary>
		/// Returns IMember, so unlike the IProject and IPackage overloads of UsAndChildFields, its
		/// result chains straight into the IMember members.
		/// </summary>
		IEnumerable<IMember> UsAndChildFields(IEnumerable<IType> types);
		/// <summary>
		/// ParentProjectsAndPackages exists for IType, IMethod, IField and IMember input and
		/// returns ICodeElementParent in every case.
		/// </summary>
		IEnumerable<ICodeElementParent> ParentProjectsAndPackages(IEnumerable<IType> types);
		/// <summary>
		/// Keeps ICodeElementParent for IType input; the IMethod overload returns ICodeContainer,
		/// and the IField and IMember overloads return ICodeElement.
		/// </summary>
		IEnumerable<ICodeElementParent> UsAndParentProjectsAndPackages(IEnumerable<IType> types);
		/// <summary>
		/// Returns IMember, the same result type as the IProject and IPackage overloads of
		/// ChildMembers.
		/// </summary>
		IEnumerable<IMember> ChildMembers(IEnumerable<IType> types);
		/// <summary>
		/// Returns IMember for IType input; the IProject and IPackage overloads of
		/// UsAndChildMembers use IAnnotationTarget and ICodeElement.
		/// </summary>
		IEnumerable<IMember> UsAndChildMembers(IEnumerable<IType> types);
		/// <summary>
		/// Exists only for IType input; its ICodeElement result fits
		/// OrderByHierarchy(IEnumerable&lt;ICodeElement&gt;).
		/// </summary>
		IEnumerable<ICodeElement> UsAndParentProjectsAndPackagesAndChildMembers(IEnumerable<IType> types);
		/// <summary>
		/// Target of the public NestedTypes wrapper. That wrapper's summary names ChildTypes, but
		/// the call goes here, to NestedTypes, and not to either ChildTypes member.
		/// </summary>
		IEnumerable<IType> NestedTypes(IEnumerable<IType> types);
		/// <summary>
		/// ParentTypes has overloads for IType, IMethod, IField and IMember input, and all return
		/// IType, so results from any of them chain back into this group.
		/// </summary>
		IEnumerable<IType> ParentTypes(IEnumerable<IType> types);
		/// <summary>
		/// Takes and returns IEnumerable&lt;IType&gt;, so it can be chained with its neighbours,
		/// for example types.UsAndOurParentTypes().UsAndOurNestedTypes().
		/// </summary>
		IEnumerable<IType> UsAndOurNestedTypes(IEnumerable<IType> types);
		/// <summary>
		/// Also maps IType sequences to IType sequences and exists for no other input type.
		/// </summary>
		IEnumerable<IType> UsAndOurParentTypes(IEnumerable<IType> types);
		/// <summary>
		/// Ends the IType group; like NestedTypes and the two members above, it keeps the IType
		/// element type, so any number of these calls can be chained.
		/// </summary>
		IEnumerable<IType> UsAndOurParentTypesAndOurNestedTypes(IEnumerable<IType> types);
		/// <summary>
		/// Starts the IMethod group of ten members. Every Us variant in it returns ICodeContainer;
		/// the others return IProject, IPackage, IType or ICodeElementParent.
		/// </summary>
		IEnumerable<IProject> ParentProjects(IEnumerable<IMethod> methods);
		/// <summary>
		/// Its ICodeContainer result feeds OrderByHierarchy(IEnumerable&lt;ICodeContainer&gt;)
		/// directly.
		/// </summary>
		IEnumerable<ICodeContainer> UsAndParentProjects(IEnumerable<IMethod> methods);
		/// <summary>
		/// Returns IPackage, so the result chains into the IPackage members.
		/// </summary>
		IEnumerable<IPackage> ParentPackages(IEnumerable<IMethod> methods);
		/// <summary>
		/// Returns ICodeContainer, not the ICodeElementParent that the IType overload of
		/// UsAndParentPackages returns.
		/// </summary>
		IEnumerable<ICodeContainer> UsAndParentPackages(IEnumerable<IMethod> methods);
		/// <summary>
		/// Reached by the IMethod ParentTypes wrapper, whose summary links no member. It returns
		/// IType, like the other ParentTypes overloads.
		/// </summary>
		IEnumerable<IType> ParentTypes(IEnumerable<IMethod> methods);
		/// <summary>
		/// Returns ICodeContainer; the IField and IMember overloads of UsAndParentTypes return
		/// IMember instead.
		/// </summary>
		IEnumerable<ICodeContainer> UsAndParentTypes(IEnumerable<IMethod> methods);
		/// <summary>
		/// ParentProjectsPackagesAndTypes exists for IMethod, IField and IMember input but not for
		/// IType, and returns ICodeElementParent each time.
		/// </summary>
		IEnumerable<ICodeElementParent> ParentProjectsPackagesAndTypes(IEnumerable<IMethod> methods);
		/// <summary>
		/// Returns ICodeContainer, in line with the other Us members of the IMethod group.
		/// </summary>
		IEnumerable<ICodeContainer> UsAndParentProjectsPackagesAndTypes(IEnumerable<IMethod> methods);
		/// <summary>
		/// Returns ICodeElementParent, the same as the IType, IField and IMember overloads of
		/// ParentProjectsAndPackages.
		/// </summary>
		IEnumerable<ICodeElementParent> ParentProjectsAndPackages(IEnumerable<IMethod> methods);
		/// <summary>
		/// Ends the IMethod group and, like its other Us members, returns ICodeContainer.
		/// </summary>
		IEnumerable<ICodeContainer> UsAndParentProjectsAndPackages(IEnumerable<IMethod> methods);
		/// <summary>
		/// Starts the IField group, which has the same ten names as the IMethod and IMember groups.
		/// Its Us variants return ICodeElement, except UsAndParentProjects, which returns
		/// IAnnotationTarget, and UsAndParentTypes, which returns IMember.
		/// </summary>
		IEnumerable<IProject> ParentProjects(IEnumerable<IField> fields);
		/// <summary>
		/// Returns IAnnotationTarget, which matches
		/// OrderByHierarchy(IEnumerable&lt;IAnnotationTarget&gt;).
		/// </summary>
		IEnumerable<IAnnotationTarget> UsAndParentProjects(IEnumerable<IField> fields);
		/// <summary>
		/// Returns IPackage, as every ParentPackages overload does.
		/// </summary>
		IEnumerable<IPackage> ParentPackages(IEnumerable<IField> fields);
		/// <summary>
		/// Returns ICodeElement, which fits OrderByHierarchy(IEnumerable&lt;ICodeElement&gt;).
		/// </summary>
		IEnumerable<ICodeElement> UsAndParentPackages(IEnumerable<IField> fields);
		/// <summary>
		/// Returns IType, so the result chains into the IType group.
		/// </summary>
		IEnumerable<IType> ParentTypes(IEnumerable<IField> fields);
		/// <summary>
		/// Returns IMember, so the result chains into the IMember members.
		/// </summary>
		IEnumerable<IMember> UsAndParentTypes(IEnumerable<IField> fields);
		/// <summary>
		/// Returns ICodeElementParent, the same as the IMethod and IMember overloads.
		/// </summary>
		IEnumerable<ICodeElementParent> ParentProjectsPackagesAndTypes(IEnumerable<IField> fields);
		/// <summary>
		/// Returns ICodeElement, where the IMethod overload returns ICodeContainer.
		/// </summary>
		IEnumerable<ICodeElement> UsAndParentProjectsPackagesAndTypes(IEnumerable<IField> fields);
		/// <summary>
		/// Returns ICodeElementParent, the same result type as the other three overloads of this
		/// name.
		/// </summary>
		IEnumerable<ICodeElementParent> ParentProjectsAndPackages(IEnumerable<IField> fields);
		/// <summary>
		/// Ends the IField group; it returns ICodeElement, like the IMember overload of
		/// UsAndParentProjectsAndPackages.
		/// </summary>
		IEnumerable<ICodeElement> UsAndParentProjectsAndPackages(IEnumerable<IField> fields);
		/// <summary>
		/// Starts the IMember group, whose names and return types match the IField group member for
		/// member. When a sequence's static type could convert to more than one of these input
		/// types, C# overload resolution on the wrapper decides which member runs.
		/// </summary>
		IEnumerable<IProject> ParentProjects(IEnumerable<IMember> members);
		/// <summary>
		/// Returns IAnnotationTarget, the same as for IField input.
		/// </summary>
		IEnumerable<IAnnotationTarget> UsAndParentProjects(IEnumerable<IMember> members);
		/// <summary>
		/// Returns IPackage, so the result chains into the IPackage members.
		/// </summary>
		IEnumerable<IPackage> ParentPackages(IEnumerable<IMember> members);
		/// <summary>
		/// Returns ICodeElement, as the IField overload does.
		/// </summary>
		IEnumerable<ICodeElement> UsAndParentPackages(IEnumerable<IMember> members);
		/// <summary>
		/// Returns IType, so the result chains into the IType group.
		/// </summary>
		IEnumerable<IType> ParentTypes(IEnumerable<IMember> members);
		/// <summary>
		/// Input and output element types are both IMember, so the result can be passed straight
		/// back into this group.
		/// </summary>
		IEnumerable<IMember> UsAndParentTypes(IEnumerable<IMember> members);
		/// <summary>
		/// Returns ICodeElementParent, like the IMethod and IField overloads.
		/// </summary>
		IEnumerable<ICodeElementParent> ParentProjectsPackagesAndTypes(IEnumerable<IMember> members);
		/// <summary>
		/// Returns ICodeElement, which fits OrderByHierarchy(IEnumerable&lt;ICodeElement&gt;).
		/// </summary>
		IEnumerable<ICodeElement> UsAndParentProjectsPackagesAndTypes(IEnumerable<IMember> members);
		/// <summary>
		/// Returns ICodeElementParent, matching every other ParentProjectsAndPackages overload.
		/// </summary>
		IEnumerable<ICodeElementParent> ParentProjectsAndPackages(IEnumerable<IMember> members);
		/// <summary>
		/// Ends the IMember group; its ICodeElement result matches the IField overload.
		/// </summary>
		IEnumerable<ICodeElement> UsAndParentProjectsAndPackages(IEnumerable<IMember> members);
		/// <summary>
		/// Each of the five OrderByHierarchy overloads returns the same element type it receives,
		/// so sorting never changes the static type of a sequence. This first one takes
		/// ICodeElement, the result type of members such as ChildPackagesTypesAndMembers.
		/// </summary>
		IEnumerable<ICodeElement> OrderByHierarchy(IEnumerable<ICodeElement> codeElements);
		/// <summary>
		/// Sorts ICodeElementParent sequences, the result type of members such as
		/// UsAndChildPackages and ParentProjectsAndPackages.
		/// </summary>
		IEnumerable<ICodeElementParent> OrderByHierarchy(IEnumerable<ICodeElementParent> codeElementParents);
		/// <summary>
		/// Sorts ICodeContainer sequences, the type that every Us member of the IMethod group
		/// returns.
		/// </summary>
		IEnumerable<ICodeContainer> OrderByHierarchy(IEnumerable<ICodeContainer> codeContainers);
		/// <summary>
		/// Sorts IMember sequences, the result type of members such as ChildMembers and
		/// ChildTypesAndMembers.
		/// </summary>
		IEnumerable<IMember> OrderByHierarchy(IEnumerable<IMember> members);
		/// <summary>
		/// Sorts IAnnotationTarget sequences, the result type of members such as
		/// UsAndParentProjects for IField and IMember input. No overload takes IType, IPackage or
		/// IProject sequences as such.
		/// </summary>
		IEnumerable<IAnnotationTarget> OrderByHierarchy(IEnumerable<IAnnotationTarget> attributeTargets);
      }
   }

}
