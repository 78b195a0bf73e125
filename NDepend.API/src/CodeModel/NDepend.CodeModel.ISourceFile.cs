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
	/// Represents a source file for code like C# source file, Visual Basic source file, C++ source file, Java and XAML files that are part of a project.
	/// </summary>
	public interface ISourceFile
	{
		/// <summary>
		/// Gets File path of source file
		/// </summary>
		IAbsoluteFilePath FilePath { get; }

		/// <summary>
		/// Gets a string representation of the absolute file path.
		/// </summary>
		string FilePathString { get; }

		/// <summary>
		/// Gets the source file directory path string.
		/// </summary>
		string DirectoryPath { get; }

		/// <summary>
		/// Gets the source file name plus extension
		/// </summary>
		string FileName { get; }

		/// <summary>
		/// Gets the source file name without extension
		/// </summary>
		string FileNameWithoutExtension { get; }

		/// <summary>
		/// Gets the source file extension string
		/// </summary>
		string FileNameExtension { get; }

		/// <summary>
		/// Gets source language used in the source file
		/// </summary>
		SourceFileLanguage Language { get; }

		/// <summary>
		/// Gets the Id corresponding to <c>FilePath</c>
		/// </summary>
		uint FileId { get; }
	}
	/// <summary>
	/// Source file language
	/// </summary>
	public enum SourceFileLanguage
	{
		/// <summary>
		/// Other language
		/// </summary>
		Other,
		/// <summary>
		/// .cs files
		/// </summary>
		CSharp,
		/// <summary>
		/// .vb files
		/// </summary>
		VBNet,
		/// <summary>
		/// .cpp files
		/// </summary>
		Cpp,
		/// <summary>
		/// .java files
		/// </summary>
		Java,
		/// <summary>
		/// .xaml files
		/// </summary>
		Xaml,
		/// <summary>
		/// .fs files
		/// </summary>
		FSharp
	}
}
