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
	/// Represents a package (namespace).
	/// </summary>
	public interface IPackage : ICodeElementParent, ICodeContainer, IUser
	{
		#region Relationship with other objects
		/// <summary>
		/// Return the <c>IProject</c> containing this namespace. 
		/// </summary>
		IProject ParentProject { get; }

		/// <summary>
		/// Gets an IEnumerable over the child namespaces of this namespace.
		/// </summary>
		IEnumerable<IPackage> DirectChildPackages { get; }

		/// <summary>
		/// Gets an IEnumerable over the parent namespaces of this namespace
		/// </summary>
		IEnumerable<IPackage> ParentPackages { get; }

		/// <summary>
		/// Gets all the issues included in this namespace.
		/// </summary>
		IEnumerable<IImportedIssue> Issues { get; }

		/// <summary>
		/// Gets the parent namespace of this namespace (null if there is no parent namespace).
		/// </summary>
		IPackage ParentPackage { get; }
		#endregion

		/// <summary>
		/// Indicates if this namespace has at least one type depending on another namespace(s) in a way that there is a dependency cycle.
		/// </summary>
		bool? ContainsTypeDependencyCycle { get; }

		/// <summary>
		/// Gets an IEnumerable over the namespaces used by this namespace.
		/// </summary>
		IEnumerable<IPackage> PackagesUsed { get; }

		/// <summary>
		/// Gets an IEnumerable over the namespaces using this namespace.
		/// </summary>
		IEnumerable<IPackage> PackagesUsingMe { get; }

		#region Attributes properties
		/// <summary>
		/// Gets a value indicating whether this namespace is public.
		/// </summary>
		bool IsPublic { get; }

		/// <summary>
		/// Gets a value indicating whether this namespace is internal.
		/// </summary>
		bool IsInternal { get; }
		#endregion

		#region Optimal Visibility properties
		/// <summary>
		/// Indicates if this namespace could be internal.
		/// </summary>
		bool CouldBeInternal { get; }
		#endregion

		#region Visance metrics

		/// <summary>
		/// Gets the number of <c>IType</c>s in this namespace.
		/// </summary>
		uint? NbTypes { get; }

		/// <summary>
		/// Gets the number of namespaces used by this namespace.
		/// </summary>
		uint? NbPackagesUsed { get; }

		/// <summary>
		/// Gets the number of namespaces using this namespace.
		/// </summary>
		uint NbPackagesUsingMe { get; }
		#endregion
	}
}
