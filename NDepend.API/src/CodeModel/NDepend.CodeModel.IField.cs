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
	/// Represents an instance field (but also a static field, a constant).
	/// </summary>
	public interface IField : IMember, IAnnotationTarget
	{
		#region Relationship with other objects
		/// <summary>
		/// Gets an IEnumerable over methods using this field
		/// </summary>
		IEnumerable<IMethod> MethodsUsingMe { get; }

		/// <summary>
		/// Gets an IEnumerable over methods writing this field
		/// </summary>
		IEnumerable<IMethod> MethodsAssigningMe { get; }

		/// <summary>
		/// Gets an IEnumerable over methods reading (but not writing) this field.
		/// </summary>
		IEnumerable<IMethod> MethodsReadingMeButNotAssigningMe { get; }
		#endregion

		/// <summary>
		/// Gets the type of this field
		/// </summary>
		IType FieldType { get; }

		/// <summary>
		/// Gets the source declaration of this field
		/// </summary>
		ISourceDecl SourceDecl { get; }

		/// <summary>
		/// Indicates if this field is an enumeration value of an enumeration type.
		/// </summary>
		bool IsEnumValue { get; }

		/// <summary>
		/// Indicates if this field is a constant. Returns also true for an enumeration value ; see <see cref="IField.IsEnumValue" />.
		/// </summary>
		bool IsLiteral { get; }

		/// <summary>
		/// Indicates if this field is read only, which means that this field must be assigned by the field initializer or the constructors of the type in which it is declared.
		/// </summary>
		bool IsInitOnly { get; }

		/// <summary>
		/// Indicates if this field is immutable (constant or read only).
		/// </summary>
		bool IsImmutable { get; }

		/// <summary>
		/// Gets the size of instantiation of this field. Returns null if the size cannot be determined.
		/// </summary>
		ushort? SizeOfInst { get; }

		/// <summary>
		/// Gets the number of methods using this field.
		/// </summary>
		uint NbMethodsUsingMe { get; }
	}
}
