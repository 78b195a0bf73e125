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
	///     Represents a method, a constructor, a <c>get</c> or <c>set</c> property accessor and an event <c>add</c> or <c>remove</c> accessor.
	/// </summary>
	public interface IMethod : ICodeContainer, IUser, IMember
	{
		#region Relationship with other objects

		/// <summary>
		/// Indicates if this method is an extension method
		/// </summary>
		bool IsExtensionMethod { get; }

		/// <summary>
		/// Gets a value indicating whether this methods access <c>this</c> instance.
		/// </summary>
		bool AccessThis { get; }

		/// <summary>
		/// Gets an IEnumerable over methods used by this method in its code.
		/// </summary>
		IEnumerable<IMethod> MethodsCalled { get; }

		/// <summary>
		/// Gets an IEnumerable over types or methods used by this method in its code.
		/// </summary>
		IEnumerable<IMember> MembersUsed { get; }

		/// <summary>
		/// Gets an IEnumerable over methods using this method
		/// </summary>
		IEnumerable<IMethod> MethodsCallingMe { get; }

		/// <summary>
		/// Gets an IEnumerable over fields used by this method
		/// </summary>
		IEnumerable<IField> FieldsUsed { get; }

		/// <summary>
		/// Indicates if this method assigns a field in its code.
		/// </summary>
		/// <param name="fieldAssigned">The field to test if it is assigned by this method.</param>
		bool AssignField(IField fieldAssigned);

		/// <summary>
		/// Gets an IEnumerable over fields assigned by this method
		/// </summary>
		IEnumerable<IField> FieldsAssigned { get; }

		/// <summary>
		/// Gets an IEnumerable over fields read (but not assigned) by this method
		/// </summary>
		IEnumerable<IField> FieldsReadButNotAssigned { get; }

		/// <summary>
		/// Gets an IEnumerable over methods that override this method.
		/// </summary>
		IEnumerable<IMethod> OverridesDerived { get; }

		/// <summary>
		/// Gets an IEnumerable over methods that directly override this method
		/// </summary>
		IEnumerable<IMethod> OverridesDirectDerived { get; }

		/// <summary>
		/// Gets an IEnumerable over methods that are overriden by this method.
		/// </summary>
		IEnumerable<IMethod> OverriddensBase { get; }

		/// <summary>
		/// Gets an IEnumerable over the overloads of this method in its declaring type.
		/// </summary>
		IEnumerable<IMethod> Overloads { get; }

		/// <summary>
		/// Gets all the issues included in this method surface (can be zero).
		/// </summary>
		IEnumerable<IImportedIssue> Issues { get; }
		#endregion

		#region IL domain
		/// <summary>
		/// Gets return value type. Null when this method is a constructor.
		/// </summary>
		IType ReturnType { get; }
		#endregion

		/// <summary>
		/// Gets the source declaration of this method.
		/// </summary>
		ISourceDecl SourceDecl { get; }

		/// <summary>
		/// Indicates if this method creates an instance of type <c>typeCreated</c>.
		/// </summary>
		/// <param name="typeCreated">The type created by instantiation.</param>
		/// <returns>True if it creates an instance of type <c>typeCreated</c>.</returns>
		bool CreateA(IType typeCreated);

		#region Halstead's metrics
		/// <summary>
		/// Halstead's <c>N1 - Total number of operators</c> metric.
		/// </summary>
		uint NbOperators { get; }

		/// <summary>
		/// Halstead's <c>N2 - Total number of operands</c> metric.
		/// </summary>
		uint NbOperands { get; }

		/// <summary>
		/// Halstead's <c>n1 - Number of unique or distinct operators</c> metric.
		/// </summary>
		uint NbUniqueOperators { get; }

		/// <summary>
		/// Halstead's <c>n2 - Number of unique or distinct operand </c> metric.
		/// </summary>
		uint NbUniqueOperands { get; }

		/// <summary>
		/// Halstead's <c>N - Program Length (N1+N2)</c> metric.
		/// </summary>
		uint ProgramLength { get; }

		/// <summary>
		/// Halstead's <c>n - Size of the vocabulary (n1+n2)</c> metric.
		/// </summary>
		uint VocabularySize { get; }

		/// <summary>
		/// Halstead's <c>Program Level (PL)</c> metric.
		/// </summary>
		double ProgramLevel { get; }

		/// <summary>
		/// Halstead's <c>Program Volume (PV) = N Log2(n)</c> metric.
		/// </summary>
		double ProgramVolume { get; }

		/// <summary>
		/// Halstead's <c>Difficulty Level (DL) Formula = (n1/2) * (N2/n2)</c> metric.
		/// </summary>
		double DifficultyLevel { get; }

		/// <summary>
		/// Halstead's <c>Effort to implement (E) Formula = V / L</c> metric.
		/// </summary>
		double EffortToImplement { get; }

		/// <summary>
		/// Halstead's <c>Time to implement (T) Formula = E / 18 seconds</c> metric.
		/// </summary>
		double TimeToImplement { get; }

		/// <summary>
		/// Halstead's <c>Number of delivered bugs (B) Formula = (e^2/3)/3000</c> metric.
		/// </summary>
		double NumberOfDeliveredBugs { get; }
		#endregion
		#region Method Kind

		/// <summary>
		/// Gets a value indicating whether this method is a constructor.
		/// </summary>
		bool IsConstructor { get; }

		/// <summary>
		/// Gets a value indicating whether this method is a static constructor.
		/// </summary>
		bool IsClassConstructor { get; }

		/// <summary>
		/// Gets a value indicating whether this method is a property setter.
		/// </summary>
		bool IsPropertySetter { get; }

		/// <summary>
		/// Gets a value indicating whether this method is a property getter.
		/// </summary>
		bool IsPropertyGetter { get; }

		/// <summary>
		/// Gets a value indicating whether this method is generic.
		/// </summary>
		bool IsGeneric { get; }

		/// <summary>
		/// Gets a value indicating whether this method is overloaded.
		/// </summary>
		bool IsOverloaded { get; }

		/// <summary>
		/// Gets a value indicating whether this method is a native method.
		/// </summary>
		bool IsNative { get; }

		/// <summary>
		/// Gets a value indicating whether this method is abstract.
		/// </summary>
		bool IsAbstract { get; }
		#endregion

		#region Read and Change state

		/// <summary>
		/// Indicates if this method changes the state of the instance on which it is executed.
		/// </summary>
		bool ChangesObjectState { get; }

		/// <summary>
		/// Indicates if this method changes the state of the type on which it is executed.
		/// </summary>
		bool ChangesTypeState { get; }

		/// <summary>
		/// Indicates if this method reads a mutable state of a type.
		/// </summary>
		bool ReadsMutableTypeState { get; }

		/// <summary>
		/// Indicates if this method reads a mutable state of the instance on which it is executed.
		/// </summary>
		bool ReadsMutableObjectState { get; }

		/// <summary>
		/// Indicates if this method reads an immutable state of a type.
		/// </summary>
		bool ReadsImmutableTypeState { get; }

		/// <summary>
		/// Indicates if this method reads an immutable state of the instance on which it is executed.
		/// </summary>
		bool ReadsImmutableObjectState { get; }
		#endregion

		#region Visance metrics
		/// <summary>
		/// Cyclomatic complexity metric of this method.
		/// </summary>
		ushort? CyclomaticComplexity { get; }

		/// <summary>
		/// Cyclomatic complexity metric of this method computed from its bytecode.
		/// </summary>
		ushort? BCCyclomaticComplexity { get; }

		/// <summary>
		/// Nesting depth metric computed from the bytecode, stands for the maximum nesting level of control constructs such as <c>if</c> <c>while</c> <c>for</c> <c>try</c>, etc.
		/// </summary>
		ushort? BCNestingDepth { get; }

		/// <summary>
		/// Gets the number of overloads 
		/// </summary>
		ushort? NbOverloads { get; }

		/// <summary>
		/// Gets the number of method parameters.
		/// </summary>
		ushort NbParameters { get; }

		/// <summary>
		/// Gets the number of variables declared in the method body.
		/// </summary>
		ushort? NbVariables { get; }

		/// <summary>
		/// Gets the number of methods called by this method.
		/// </summary>
		uint? NbMethodsCalled { get; }

		/// <summary>
		/// Gets the number of methods using this method.
		/// </summary>
		uint NbMethodsCallingMe { get; }

		/// <summary>
		/// Rank metric of this method, a variant of the PageRank algorithm computed on the methods dependency graph.
		/// </summary>
		float? Rank { get; }
		#endregion

		/// <summary>
		/// Indicates the percentage of branches covered in this method (from 0 to 100 included), provided by code coverage tools.
		/// </summary>
		byte? PercentageBranchCoverage { get; }
	}
}
