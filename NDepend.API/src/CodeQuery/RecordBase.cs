using System;
using NDepend.Helpers;
using System.Reflection;
using System.Linq.Expressions;

using NDepend.CodeModel;
using NDepend.Issue;

namespace NDepend.CodeQuery {
	/// <summary>
	/// Underlying type to the <see cref="Record{T0}"/>/<see cref="Record{T0,T1}"/> .../<see cref="Record{T0,T1,T2,T3,...,T15}"/> series.
	/// </summary>
	/// <seealso cref="Record{T0}"/>/<seealso cref="Record{T0,T1}"/> .../<seealso cref="Record{T0,T1,T2,T3,...,T15}"/>
	public abstract class RecordBase : IRecord {
		#region Internal static fields & constructor
		/// <summary>
		/// Maximum arity of records : 16. Same goal as in FSharp.Core.dll
		/// </summary>
		public const int MAX_ARITY = 16;

		/// <summary>
		/// Indexed by arity minus one, so the generic definition with N cells sits at slot N-1. For
		/// example, Record&lt;,,&gt; is at index 2.
		/// </summary>
		internal static readonly Type[] RecordTypes;

		// Metadatoken
		internal static readonly int[][] s_RecordTypesFieldsMetadatoken;
		/// <summary>
		/// One token per arity, for the non-public instance constructor of each generic definition.
		/// It uses the same arity-minus-one indexing as RecordTypes.
		/// </summary>
		internal static readonly int[] s_RecordTypesCtorMetadatoken;

		/// <summary>
		/// Runs once per AppDomain, before the first use of any static member here. It fills the
		/// type table first because the token loop below reads from it.
		/// </summary>
		static RecordBase() {
			// The order must follow the arity, one to sixteen. Every lookup below turns an arity
			// into an index by subtracting one, so any reordering would return tokens for the
			// wrong shape.
			RecordTypes = new Type[MAX_ARITY] {
				typeof(Record<>),
				typeof(Record<,>),
				typeof(Record<,,>),
				typeof(Record<,,,>),
				typeof(Record<,,,,>),
				typeof(Record<,,,,,>),
				typeof(Record<,,,,,,>),
				typeof(Record<,,,,,,,>),
				typeof(Record<,,,,,,,,>),
				typeof(Record<,,,,,,,,,>),
				typeof(Record<,,,,,,,,,,>),
				typeof(Record<,,,,,,,,,,,>),
				typeof(Record<,,,,,,,,,,,,>),
				typeof(Record<,,,,,,,,,,,,,>),
				typeof(Record<,,,,,,,,,,,,,,>),
				typeof(Record<,,,,,,,,,,,,,,,>)
			};

			// Metadatoken
			s_RecordTypesFieldsMetadatoken = new int[MAX_ARITY][];
			// Each inner array gets exactly arity entries, so arity 3 gets tokens for m_P0, m_P1
			// and m_P2.
			s_RecordTypesCtorMetadatoken = new int[MAX_ARITY];
			// The loop counts arity from one, not zero, so that it can size the field arrays
			// directly. Every array access subtracts one.
			for (int arity = 1; arity <= MAX_ARITY; arity++) {
				// These are open generic definitions, so the tokens read below belong to the
				// definitions and not to any closed Record type.
				var recordType = RecordTypes[arity - 1];
				// Only Instance and NonPublic are passed, so the public parameterless constructor
				// and the static constructor are both left out. What remains is the internal
				// constructor that takes one argument per cell.
				var ctors = recordType.GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic);
				// Taking the first entry depends on each Record type declaring exactly one
				// non-public instance constructor. Adding a second internal or private constructor
				// would make this choice ambiguous.
				var ctorInternal = ctors[0];
				// The constructor token is stored per arity, so one arity maps to one token.
				s_RecordTypesCtorMetadatoken[arity - 1] = ctorInternal.MetadataToken;

				// The array is sized by arity so that GetRecordFieldMetadataToken(arity, i) is
				// valid for i from 0 to arity minus one.
				int[] metadataTokenFields = new int[arity];
				// The array is stored before it is filled. The slot and the local refer to the
				// same array, so the writes in the loop below land in the table.
				s_RecordTypesFieldsMetadatoken[arity - 1] = metadataTokenFields;
				// Field i is looked up by name. This relies on every cell field following the
				// pattern m_P0 through m_P{arity-1} and staying public.
				for (int i = 0; i < arity; i++) {
					// GetField with no binding flags finds only public members. Making these
					// fields non-public would return null, and the next line would then throw
					// during type initialization.
					var fi = recordType.GetField("m_P" + i);
					// The tokens are stored in cell order, so index i matches cell i of the
					// record.
					metadataTokenFields[i] = fi.MetadataToken;
				}
			}
		}

		/// <summary>
		/// This builds the metadata name of the generic definition: the name, a backtick, then the
		/// arity. For example, arity 3 gives "Record`3". The arity is not checked here.
		/// </summary>
		internal static string GetRecordTypeName(int arity) {
			return "Record`" + arity.ToString();
		}

		/// <summary>
		/// The arity must be 1 to 16 and fieldIndex must be 0 to arity minus one. Anything outside
		/// those ranges throws IndexOutOfRangeException from the array access.
		/// </summary>
		internal static int GetRecordFieldMetadataToken(int arity, int fieldIndex) {
			// The minus one converts the one-based arity into the zero-based slot filled by the
			// static constructor.
			return s_RecordTypesFieldsMetadatoken[arity-1][fieldIndex];
		}
		
		/// <summary>
		/// The match is exact and case-sensitive, and it accepts only the sixteen definition names.
		/// A name with generic arguments or a namespace prefix returns false, as do "Record`0" and
		/// "Record`17".
		/// </summary>
		internal static bool IsRecordTypeName(string typeName) {
			// The accepted set is the names GetRecordTypeName produces for arities 1 to 16, so the
			// two must change together.
			switch (typeName) {
				case "Record`1":
				case "Record`2":
				case "Record`3":
				case "Record`4":
				case "Record`5":
				case "Record`6":
				case "Record`7":
				case "Record`8":
				case "Record`9":
				case "Record`10":
				case "Record`11":
				case "Record`12":
				case "Record`13":
				case "Record`14":
				case "Record`15":
				case "Record`16":
					return true;
				// Every other string returns false, including the empty string.
				default: return false;
			}
		}
		#endregion

		// MaxRecordArity = 16,  same as in FSharp.Core.dll
		// - 16 is also the limitation of IL method call DoStuff(p1,...,p16)
		// - 16 is also the limitation of .NET Func<p1,...,p16,TResult>, or
		//         .NET Action<p1,...,p16>


		/// <summary>
		/// Exposes the number of the record's cells.
		/// </summary>
		public abstract int RecordArity { get; }

		/// <summary>
		/// Gets the <see cref="RecordCellValue"/> at the given index. 
		/// </summary>
		/// <param name="index">The index must be a zero or potive integer, strictly lower than <see cref="RecordArity"/>.</param>
		/// <returns>A <see cref="RecordCellValue"/></returns>
		/// <exception cref="ArgumentOutOfRangeException">The input <paramref name="index"/> is negative or >= <see cref="RecordArity"/>.</exception>
		/// <exception cref="NullReferenceException">The cell value is null.</exception>
		public abstract RecordCellValue this[int index] { get; }

		
		/// <summary>
		/// The method builds a new record of the same closed type, with one value per cell taken
		/// from parameters in cell order. Each Record type checks the array length against its own
		/// arity.
		/// </summary>
		internal abstract RecordBase CreateBrotherInstance(object[] parameters);

		/// <summary>
		/// Internal ctor for internal implementation.
		/// </summary>
		protected RecordBase() { }

	}


	
}
