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
	/// Base interface for <see cref="T:NDepend.CodeModel.IMethod" />, <see cref="T:NDepend.CodeModel.IType" />, <see cref="T:NDepend.CodeModel.IField" />, <see cref="T:NDepend.CodeModel.IPackage" /> and <c>IProject</c>
	/// </summary>
	public interface IUsed
	{
		/// <summary>
		///     Indicates if this <c>ICodeElement</c> is used by another <c>ICodeElement</c>.
		/// </summary>
		/// <param name="codeElementUser">The potential user</param>
		/// <returns>True if this <c>ICodeElement</c> is used by <c>codeElementUser</c> .</returns>
		bool IsUsedBy(ICodeElement codeElementUser);

		/// <summary>
		///     Indicates if this <c>ICodeElement</c> is used by an <c>IProject</c>, meaning that it is checked whether or not code within this project uses the code element.
		/// </summary>
		/// <param name="assemblyUser">The potential user</param>
		/// <returns>True if this <c>ICodeElement</c> is used by <c>assemblyUser</c> .</returns>
		bool IsUsedByProject(IProject assemblyUser);

		/// <summary>
		///     Indicates if this <c>ICodeElement</c> is used by an <c>IPackage</c>, meaning that it is checked whether or not code within this namespace uses the code element.
		/// </summary>
		/// <param name="namespaceUser">The potential user</param>
		/// <returns>True if this <c>ICodeElement</c> is used by <c>namespaceUser </c>.</returns>
		bool IsUsedByPackage(IPackage namespaceUser);

		/// <summary>
		///     Indicates if this <c>ICodeElement</c> is used by an <c>IType</c>, meaning that it is checked whether or not code within this <c>IType</c> uses the code element.
		/// </summary>
		/// <param name="typeUser">The potential user</param>
		/// <returns>True if this <c>ICodeElement</c> is used by <c>typeUser</c> .</returns>
		bool IsUsedByType(IType typeUser);

		/// <summary>
		/// Indicates if this <c>ICodeElement</c> is used by an <c>IMethod</c>, meaning that it is checked whether or not code within this <c>IMethod</c> uses the code element.
		/// </summary>
		/// <param name="methodUser">The potential user</param>
		/// <returns>True if this <c>ICodeElement</c> is used by <c>methodUser</c> .</returns>
		bool IsUsedByMethod(IMethod methodUser);
	}
}
