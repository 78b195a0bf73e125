using System;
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
	///		Code comparison context between an older and a newer code base (a code base corresponds to an atomic build of the code).
	/// </summary>
	public interface ICompareContext
	{
		/// <summary>
		/// Gets newer code base to compare with an older code base.
		/// </summary>
		ICodeBase NewerCodeBase { get;}
		/// <summary> 
		///     Gets older code base to compare with a newer code base.
		/// </summary>
		ICodeBase OlderCodeBase { get;}

		/// <summary>
		/// Returns the newer version of a given code element.
		/// </summary>
		T NewerVersion<T>(T codeElement) where T : class, ICodeElement;

		/// <summary>
		/// Returns the older version of a given code element.
		/// </summary>
		T OlderVersion<T>(T codeElement) where T : class, ICodeElement;

		/// <summary>
		/// Returns the me in the other build. Returns the older version if codeElement is a newer code element and the newer version if codeElement is an older code element.
		/// </summary>
		T MeInOtherBuild<T>(T codeElement) where T : class, ICodeElement;

		/// <summary>
		/// Returns true if codeElement is in the newer code base.
		/// </summary>
		/// <param name="codeElement">The code element.
		/// </param>
		bool IsInNewerBuild(ICodeElement codeElement);

		/// <summary>
		/// Returns true if codeElement is in the older code base.
		/// </summary>
		/// <param name="codeElement">The code element to test.
		/// </param>
		bool IsInOlderBuild(ICodeElement codeElement);

		/// <summary>
		/// Returns true if codeElement is present in both the older and the newer code bases.
		/// </summary>
		/// <param name="codeElement">The code element to test.
		/// </param>
		bool IsPresentInBothBuilds(ICodeElement codeElement);

		/// <summary>
		/// Returns true if codeElement (a method, a type or a package) has been added, removed or whose code has changed. False otherwise.
		/// </summary>
		bool WasChanged(ICodeElement codeElement);

		/// <summary>
		/// Returns true if codeElement (a method, a type or a package) was added. False otherwise.
		/// </summary>
		bool WasAdded(ICodeElement codeElement);

		/// <summary>
		/// Returns true if codeElement (a method, a type or a package) was removed. False otherwise.
		/// </summary>
		bool WasRemoved(ICodeElement codeElement);

		/// <summary>
		/// Returns true if codeElement is used by code elements that were not using it in the older code base. False otherwise.
		/// </summary>
		bool IsUsedRecently(ICodeElement codeElement);

		/// <summary>
		/// Returns true if codeElement is not used anymore by code elements that were using it in the older code base. False otherwise.
		/// </summary>
		bool IsNotUsedAnymore(ICodeElement codeElement);

		/// <summary>
		/// Returns true if the source code of codeContainer (a method or a type) was updated. False otherwise.
		/// </summary>
		bool CodeWasChanged(ICodeContainer codeContainer);

		/// <summary>
		/// Returns true if some code comments of codeContainer (a method or a type) have been updated. False otherwise.
		/// </summary>
		bool CommentsWereChanged(ICodeContainer codeContainer);

		/// <summary>
		/// Returns true if the visibility of member changed. False otherwise, and also if member is not present in both older and newer code bases.
		/// </summary>
		bool VisibilityWasChanged(IMember member);

		/// <summary>
		/// Returns true if member became Obsolete. False otherwise, and also if member is not present in both older and newer code bases.
		/// </summary>
		bool BecameObsolete(IMember member);

		/// <summary>
		/// Returns true if usage by other code elements of codeElementParent has been updated, between the older and newer code bases. False otherwise, and also if this code element is not present in both older and newer code bases.
		/// </summary>
		bool IsUsedDifferently(ICodeElementParent codeElementParent);

		/// <summary>
		/// Returns true if the source file has been changed between the older and newer version. False otherwise.
		/// </summary>
		bool WasChanged(IAbsoluteFilePath sourceFilePath);

		/// <summary>
		/// Returns true if the source file is recently available. If it was available but not used in the older build, then it returns false.
		/// </summary>
		bool WasAdded(IAbsoluteFilePath sourceFilePath);

		/// <summary>
		/// Returns true if the source file is not available anymore. If it was available but not used in the newer build, then it returns false.
		/// </summary>
		bool WasRemoved(IAbsoluteFilePath sourceFilePath);

		/// <summary> 
		///     Do the same as <c>WasChanged(IAbsoluteFilePath sourceFilePath)</c> for directory.
		/// </summary>
		bool WasChanged(IAbsoluteDirectoryPath sourceDirPath);

		/// <summary> 
		///     Do the same as <c>WasAdded(IAbsoluteFilePath sourceFilePath)</c> for directory.
		/// </summary>
		bool WasAdded(IAbsoluteDirectoryPath sourceDirPath);

		/// <summary> 
		///     Do the same as <c>WasRemoved(IAbsoluteFilePath sourceFilePath)</c> for directory.
		/// </summary>
		bool WasRemoved(IAbsoluteDirectoryPath sourceDirPath);
	}
}
