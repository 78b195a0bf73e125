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
	/// Base interface for <see cref="T:NDepend.CodeModel.IMethod" />, <see cref="T:NDepend.CodeModel.IType" />, <see cref="T:NDepend.CodeModel.IPackage" />, and <c>IProject</c>
	/// </summary>
	public interface IUser : ICodeElement, IUsed
	{
		#region Relationship with other objects

		/// <summary>
		///     Indicates if this <c>IUser</c> uses a code element in its code.
		/// </summary>
		/// <param name="codeElementUsed">The potential code element used by this <c>IUser</c>.</param>
		/// <returns>True if this <c>IUser</c> uses <c>codeElementUsed</c>.</returns>
		bool IsUsing(ICodeElement codeElementUsed);
		
		/// <summary>
		///     Indicates if this <c>IUser</c> uses a <c>IProject</c> in its code.
		/// </summary>
		/// <param name="assemblyUsed">The potential used project by this ICodeContainer</param>
		/// <returns>True if this <c>IUser</c> uses the <c>IProject</c> <c>assemblyUsed</c>.</returns>
		bool IsUsingProject(IProject assemblyUsed);

		/// <summary>
		///     Indicates if this <c>IUser</c> uses a <c>IPackage</c> in its code.
		/// </summary>
		/// <param name="namespaceUsed">The potential used namespace by this ICodeContainer</param>
		/// <returns>True if this ICodeContainer uses the namespace.</returns>
		bool IsUsingPackage(IPackage namespaceUsed);

		/// <summary>
		///     Indicates if this <c>IUser</c> uses a type in its code.
		/// </summary>
		/// <param name="typeUsed">The potential used type by this ICodeContainer</param>
		/// <returns>True if this <c>IUser</c> uses the specified type.</returns>
		bool IsUsingType(IType typeUsed);

		/// <summary>
		/// Indicates if this <c>IUser</c> uses a method in its code. 
		/// </summary>
		/// <param name="methodUsed">The method to test if it is used by this <c>IUser</c>.</param>
		/// <returns>True if this <c>IUser</c> use <c>methodUsed</c></returns>
		/// <example><code>void foo() { bar(); }</code> 
		/// <c>fooMethod.IsUsingMethod(barMethod)</c> returns true.</example>
		bool IsUsingMethod(IMethod methodUsed);

		/// <summary>
		///     Indicates if this <c>IUser</c> uses a field in its code.
		/// </summary>
		/// <param name="fieldUsed">The field to test if it is used by this <c>IUser</c>.</param>
		bool IsUsingField(IField fieldUsed);
		#endregion
		
		#region Attributes properties
		/// <summary>
		/// Gets a value indicating whether this <c>IUser</c> is excluded from code coverage.
		/// </summary>
		bool IsExcludedFromCoverage { get; }

		/// <summary>
		/// Gets the level (depth) of this <c>IUser</c> in the hierarchy of methods/types/namespaces.
		/// </summary>
		ushort? Level { get; }
		#endregion
	}
}
