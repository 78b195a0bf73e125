using System.Collections.Generic;
using System.Runtime.CompilerServices;
using NDepend;
using NDepend.Helpers;
using NDepend.Path;
using NDepend.Issue;
using NDepend.DotNet;
using NDepend.Library;
using NDepend.TechnicalDebt;
using NDepend.DotNet.VisualStudio;
namespace NDepend.CodeModel
{
	/// <summary>
	/// Represents a type.
	/// </summary>
	public interface IType : ICodeElementParent, ICodeContainer, IUser, IMember, IAnnotationTarget
	{
		#region Relationship with other objects

		/// <summary>
		/// Gets an IEnumerable over the types used by this type.
		/// </summary>
		IEnumerable<IType> TypesUsed { get; }

		/// <summary>
		/// Gets an IEnumerable over the types using this type.
		/// </summary>
		IEnumerable<IType> TypesUsingMe { get; }

		/// <summary>
		/// Gets the source declaration of this type.
		/// </summary>
		ISourceDecl SourceDecl { get; }

		/// <summary>
		/// Indicates if this type has at least one method depending on another type(s)/method(s), in a way that there is a dependency cycle.
		/// </summary>
		bool? ContainsMethodDependencyCycle { get; }
		#endregion

		#region For C# class like structure

		/// <summary>
		/// Return an IEnumerable of the direct nested types of this C# class like structure.
		/// </summary>
		IEnumerable<IType> DirectNestedTypes { get; }

		/// <summary>
		/// Return an IEnumerable of all the nested types, including indirect nested types, of this C# class like structure.
		/// </summary>
		IEnumerable<IType> NestedTypes { get; }

		/// <summary>
		/// Gets an IEnumerable over the constructors of this C# class like structure.
		/// </summary>
		IEnumerable<IMethod> Constructors { get; }

		/// <summary>
		/// Gets an IEnumerable over the methods (constructors excluded) of this C# class like structure.
		/// </summary>
		IEnumerable<IMethod> Methods { get; }

		/// <summary>
		/// Gets all the issues included in this type (methods, fields or type itself).
		/// </summary>
		IEnumerable<IImportedIssue> Issues { get; }

		/// <summary>
		/// Gets an IEnumerable over the methods of this C# class like structure where constructors are considered as methods.
		/// </summary>
		IEnumerable<IMethod> MethodsAndContructors { get; }

		/// <summary>
		/// Gets an IEnumerable over the fields (instance or static) of this C# class like structure.
		/// </summary>
		IEnumerable<IField> Fields { get; }

		/// <summary>
		/// Gets an IEnumerable over the members (methods, fields or nested classes) of this C# class like structure.
		/// </summary>
		IEnumerable<IMember> Members { get; }

		/// <summary>
		/// Gets the class constructor of this C# class like structure.
		/// </summary>
		IMethod ClassConstructor { get; }

		/// <summary>
		/// Gets an IEnumerable over the static methods of this C# class like structure.
		/// </summary>
		IEnumerable<IMethod> StaticMethods { get; }

		/// <summary>
		/// Gets an IEnumerable over the static fields of this C# class like structure.
		/// </summary>
		IEnumerable<IField> StaticFields { get; }

		/// <summary>
		/// Gets an IEnumerable over the static members (methods, and static fields) of this C# class like structure.
		/// </summary>
		IEnumerable<IMember> StaticMembers { get; }

		/// <summary>
		/// Gets an IEnumerable over the instance methods (constructors excluded) of this C# class like structure.
		/// </summary>
		IEnumerable<IMethod> InstanceMethods { get; }

		/// <summary>
		/// Gets an IEnumerable over the instance methods of this C# class like structure. Instance constructor methods are included.
		/// </summary>
		IEnumerable<IMethod> InstanceMethodsAndContructors { get; }

		/// <summary>
		/// Gets an IEnumerable over the instance fields of this C# class like structure.
		/// </summary>
		IEnumerable<IField> InstanceFields { get; }

		/// <summary>
		/// Gets an IEnumerable over the instance members (methods, and instance fields) of this C# class like structure.
		/// </summary>
		IEnumerable<IMember> InstanceMembers { get; }

		/// <summary>
		/// Gets the base class of this C# class like structure.
		/// </summary>
		IType BaseClass { get; }

		/// <summary>
		/// Gets an IEnumerable over the base classes of this C# class like structure, thus starting from <c>BaseClass</c>.
		/// </summary>
		IEnumerable<IType> BaseClasses { get; }

		/// <summary>
		/// Indicates whether this C# class like structure is directly or indirectly derived from another C# class like structure.
		/// </summary>
		/// <param name="baseClass">The potential base type of this C# class like structure</param>
		/// <returns>True if <c>baseClass</c> is a base type of this C# class like structure.</returns>
		bool DeriveFrom(IType baseClass);

		/// <summary>
		/// Gets the depth of derivation for this C# class like structure.
		/// </summary>
		/// <param name="baseClass">The potential base type of this C# class like structure</param>
		/// <returns>If <c>this.DeriveFrom(baseClass)</c> returns true, then this method returns 1 if this C# class like structure is directly derived from <c>baseClass</c>, returns 2 if there is one C# class like structure between this C# class like structure and <c>baseClass</c>, and so on. If <c>this.DeriveFrom(baseClass)</c> returns false then returns null.</returns>
		ushort? DepthOfDeriveFrom(IType baseClass);

		/// <summary>
		/// Gets an IEnumerable over the direct derived C# class like structures of this C# class like structure.
		/// </summary>
		IEnumerable<IType> DirectDerivedTypes { get; }

		/// <summary>
		/// Gets an IEnumerable over the derived types of this C# class like structure.
		/// </summary>
		IEnumerable<IType> DerivedTypes { get; }

		/// <summary>
		/// Indicates if this C# class like structure implements the interface <c>interface</c>.
		/// </summary>
		/// <param name="interface">The type representing the interface to test</param>
		/// <returns>If this type implements the interface <c>interface</c> then returns true.</returns>
		bool Implement(IType @interface);

		/// <summary>
		/// Gets an IEnumerable over the interfaces implemented by this C# class like structure.
		/// </summary>
		IEnumerable<IType> InterfacesImplemented { get; }

		/// <summary>
		/// Gets an IEnumerable over the C# class like structures that implement this interface.
		/// </summary>
		IEnumerable<IType> TypesThatImplementMe { get; }
		#endregion

		#region Attributes properties

		/// <summary>
		/// Indicates whether type is forwarded.
		/// </summary>
		bool IsTypeForwaded { get; }

		/// <summary>
		/// If type is forwaded then gets the project name that declares it.
		/// </summary>
		string TypeForwadedDeclProjectName { get; }

		/// <summary>
		/// Indicates whether this C# class like structure is generic.
		/// </summary>
		bool IsGeneric { get; }

		/// <summary>
		/// Indicates whether this C# class like structure is an abstract class.
		/// </summary>
		bool IsAbstract { get; }

		/// <summary>
		/// Indicates whether this C# class like structure is a class.
		/// </summary>
		bool IsClass { get; }

		/// <summary>
		/// Indicates whether this C# class like structure is a enumeration.
		/// </summary>
		bool IsEnumeration { get; }

		/// <summary>
		/// Indicates whether this C# class like structure is a interface.
		/// </summary>
		bool IsInterface { get; }

		/// <summary>
		/// Indicates whether this C# class like structure is an exception class.
		/// </summary>
		bool IsExceptionClass { get; }

		/// <summary>
		/// Indicates whether this C# class like structure is an annotation (attribute) class.
		/// </summary>
		bool IsAnnotationClass { get; }

		/// <summary>
		/// Indicates whether this C# class like structure is final.
		/// </summary>
		bool IsFinal { get; }

		/// <summary>
		/// Indicates whether this code C# class like structure is a nested C# class like structure.
		/// </summary>
		bool IsNested { get; }

		/// <summary>
		/// Indicates whether this C# class like structure is serializable.
		/// </summary>
		bool IsSerializable { get; }

		/// <summary>
		/// Indicates whether this C# class like structure defines a finalizer.
		/// </summary>
		bool HasFinalizer { get; }

		/// <summary>
		/// Indicates whether this C# class like structure is immutable.
		/// </summary>
		bool IsImmutable { get; }
		#endregion

		#region Visance metrics

		/// <summary>
		/// Cyclomatic complexity metric of this type.
		/// </summary>
		uint? CyclomaticComplexity { get; }

		/// <summary>
		/// Cyclomatic complexity metric of this type computed from its bytecode.
		/// </summary>
		uint? BCCyclomaticComplexity { get; }

		/// <summary>
		/// Gets the size of instantiation of this type. Returns null if the size cannot be determined.
		/// </summary>
		ushort? SizeOfInst { get; }

		/// <summary>
		/// Gets the derivation depth of this C# class like structure.
		/// </summary>
		ushort? DepthOfInheritance { get; }

		/// <summary>
		/// Gets the number of types that derives from this C# class like structure.
		/// </summary>
		ushort? NbChildren { get; }

		/// <summary>
		/// Gets the number of interfaces implemented by this C# class like structure.
		/// </summary>
		ushort NbInterfacesImplemented { get; }

		/// <summary>
		/// Gets the number of types used by this type.
		/// </summary>
		uint? NbTypesUsed { get; }

		/// <summary>
		/// Gets the number of types using this type.
		/// </summary>
		uint NbTypesUsingMe { get; }

		/// <summary>
		/// Gets the ABT metric of this type.
		/// </summary>
		ushort? ABT { get; }

		/// <summary>
		/// Rank metric of this type, a variant of the PageRank algorithm computed on the types dependency graph.
		/// </summary>
		float? Rank { get; }

		/// <summary>
		/// Lack of Cohesion Of Methods
		/// </summary>
		float? LCOM { get; }

		/// <summary>
		/// Henderson-Sellers' Lack of Cohesion of Methods
		/// </summary>
		float? LCOMHS { get; }
		#endregion
	}
}
