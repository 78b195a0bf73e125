using System;
using NDepend.Helpers;
using System.Diagnostics;

namespace NDepend.CodeQuery {
	#region Record, Record<T0>
	/// <summary>
	/// Encapsulates one record's cell.
	/// </summary>
	/// <typeparam name="T0">Type of the 0 cell.</typeparam>
	[DebuggerDisplay("({m_P0})")]
	public sealed class Record<T0> : RecordBase {
		/// <summary>
		/// Public field that gives the 0 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T0 m_P0;

		/// <summary>
		/// Public (but not intended for) empty ctor for type introspection.
		/// </summary>
		public Record() { }

		/// <summary>
		/// This is the only place the readonly cell is assigned. RecordBase finds this constructor
		/// by reflection, so it must remain the single non-public instance constructor.
		/// </summary>
		internal Record(T0 p0) {
			// An instance built through the public parameterless constructor keeps the default
			// value of T0 here.
			m_P0 = p0;
		}
		/// <summary>
		/// Exposes the number of the record's cells.
		/// Same than 1 for <see cref="Record{T0}"/> instances.
		/// </summary>
		public override int RecordArity { get { return 1; } }

		/// <summary>
		/// Gets the <see cref="RecordCellValue"/> at the given index. 
		/// </summary>
		/// <param name="index">The index must be a zero or potive integer, strictly lower than 1.</param>
		/// <returns>A <see cref="RecordCellValue"/></returns>
		/// <exception cref="ArgumentOutOfRangeException">The input <paramref name="index"/> is negative or >= 1.</exception>
		/// <exception cref="NullReferenceException">The cell value is null.</exception>
		public override RecordCellValue this[int index] {
			// The range check comes before the switch, so the switch only ever sees valid indexes.
			get {
				// Negative indexes are rejected here, so the switch never has to handle them.
				if (index < 0)
					throw new ArgumentOutOfRangeException("index", "index must be a zero or positive integer.");
				// With one cell, every index of 1 or more is out of range.
				if (index >= 1)
					throw new ArgumentOutOfRangeException("index", "For a record with 1 cells, index must be strictly lower than 1.");
				// After the checks, only index 0 can reach the switch, and the default branch
				// serves it.
				switch (index) {
					// The cell kind comes from the per-closed-type cache, not from the runtime
					// type of the value, so a null value still reports the kind of T0.
					default: return new RecordCellValue(m_P0, s_RecordCellType[0]);
				}
			}
		}

		/// <summary>
		/// The result is a new Record&lt;T0&gt; with the same type argument as this instance. The
		/// receiver's own value is not read.
		/// </summary>
		internal override RecordBase CreateBrotherInstance(object[] parameters) {
			// A null array is rejected before its length is read.
			if (parameters == null) 
				throw new ArgumentNullException("parameters");
			// The array must hold exactly one element. Both a longer and a shorter array are
			// rejected.
			if (parameters.Length != 1)
				throw new ArgumentException("parameters.Length must be equals to 1", "parameters");
			// The cast throws InvalidCastException when the element is not a T0. It throws
			// NullReferenceException when the element is null and T0 is a non-nullable value type.
			return new Record<T0>((T0)parameters[0]);
		}

		#region Internal static fields and static ctor
		/// <summary>
		/// There is one array per closed Record&lt;T0&gt;, shared by all of its instances and
		/// filled once by the static constructor.
		/// </summary>
		static readonly RecordCellType[] s_RecordCellType;
				
		/// <summary>
		/// The runtime runs this once per closed generic type, before the first instance or static
		/// access. If GetEnumValFromType throws, the type becomes unusable and the exception
		/// surfaces as a TypeInitializationException.
		/// </summary>
		static Record() {
			// The array length equals the arity, so it has one slot for the single cell.
			s_RecordCellType = new RecordCellType[1];
			// Slot 0 holds the kind of cell 0, matching m_P0 in the indexer.
			s_RecordCellType[0] = RecordCellTypeHelper.GetEnumValFromType(typeof(T0));
		}
		#endregion
	}
	#endregion

	#region Record<T0,T1>
	/// <summary>
	/// Encapsulates a two cells's record.
	/// </summary>
	/// <typeparam name="T0">Type of the 0 cell.</typeparam>
	/// <typeparam name="T1">Type of the 1 cell.</typeparam>
	[DebuggerDisplay("({m_P0},{m_P1})")]
	public sealed class Record<T0,T1> : RecordBase {

		/// <summary>
		/// Public field that gives the 0 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T0 m_P0;

		/// <summary>
		/// Public field that gives the 1 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T1 m_P1;

		/// <summary>
		/// Public (but not intended for) empty ctor for type introspection.
		/// </summary>
		public Record() { }

		/// <summary>
		/// This is the only constructor that fills the two readonly cells. RecordBase locates it by
		/// reflection as the sole non-public instance constructor, and its parameter order follows
		/// the cell order.
		/// </summary>
		internal Record(T0 p0, T1 p1) {
			// Cell 0 takes the first argument, and index 0 in the indexer reads it.
			m_P0 = p0;
			// Cell 1 takes the second argument.
			m_P1 = p1;
		}
		/// <summary>
		/// Exposes the number of the record's cells.
		/// Same than 2 for <see cref="Record{T0,T1}"/> instances.
		/// </summary>
		public override int RecordArity { get { return 2; } }

		/// <summary>
		/// Gets the <see cref="RecordCellValue"/> at the given index. 
		/// </summary>
		/// <param name="index">The index must be a zero or potive integer, strictly lower than 2.</param>
		/// <returns>A <see cref="RecordCellValue"/></returns>
		/// <exception cref="ArgumentOutOfRangeException">The input <paramref name="index"/> is negative or >= 2.</exception>
		/// <exception cref="NullReferenceException">The cell value is null.</exception>
		public override RecordCellValue this[int index] {
			// The bounds are validated before any cell is read.
			get {
				// Negative indexes are rejected before the switch.
				if (index < 0)
					throw new ArgumentOutOfRangeException("index", "index must be a zero or positive integer.");
				// With two cells, the valid indexes are 0 and 1.
				if (index >= 2)
					throw new ArgumentOutOfRangeException("index", "For a record with 2 cells, index must be strictly lower than 2.");
				// Once the bounds hold, the default branch can only be reached with index 0.
				switch (index) {
					// The kind comes from the static cache built from T0, so it does not depend on
					// the value held in the cell.
					default: return new RecordCellValue(m_P0, s_RecordCellType[0]);
					// Index 1 pairs m_P1 with kind slot 1. The value and the kind slot must use
					// the same index.
					case 1: return new RecordCellValue(m_P1, s_RecordCellType[1]);
				}
			}
		}

		/// <summary>
		/// This builds a sibling record with the same two type arguments from loosely typed values.
		/// </summary>
		internal override RecordBase CreateBrotherInstance(object[] parameters) {
			// A null array is rejected before Length is read.
			if (parameters == null) 
				throw new ArgumentNullException("parameters");
			// The array must contain exactly two values, one per cell.
			if (parameters.Length != 2)
				throw new ArgumentException("parameters.Length must be equals to 2", "parameters");
			// Each element is cast to its cell type in order. A mismatched element throws
			// InvalidCastException, and a null element aimed at a non-nullable value type throws
			// NullReferenceException.
			return new Record<T0,T1>((T0)parameters[0], (T1)parameters[1]);
		}

		#region Internal static fields and static ctor
		/// <summary>
		/// The cache is per closed type. Record&lt;int,string&gt; and Record&lt;string,int&gt; each
		/// hold their own array.
		/// </summary>
		static readonly RecordCellType[] s_RecordCellType;
				
		/// <summary>
		/// This runs once for each closed pair of type arguments, the first time that closed type
		/// is used.
		/// </summary>
		static Record() {
			// There are two slots, one for each cell.
			s_RecordCellType = new RecordCellType[2];
			// Slot 0 follows T0, matching m_P0.
			s_RecordCellType[0] = RecordCellTypeHelper.GetEnumValFromType(typeof(T0));
			// Slot 1 follows T1, matching m_P1.
			s_RecordCellType[1] = RecordCellTypeHelper.GetEnumValFromType(typeof(T1));
		}
		#endregion
	}
	#endregion

	#region Record<T0,T1,T2>
	/// <summary>
	/// Encapsulates a three cells's record.
	/// </summary>
	/// <typeparam name="T0">Type of the 0 cell.</typeparam>
	/// <typeparam name="T1">Type of the 1 cell.</typeparam>
	/// <typeparam name="T2">Type of the 2 cell.</typeparam>
	[DebuggerDisplay("({m_P0},{m_P1},{m_P2})")]
	public sealed class Record<T0,T1,T2> : RecordBase {

		/// <summary>
		/// Public field that gives the 0 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T0 m_P0;

		/// <summary>
		/// Public field that gives the 1 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T1 m_P1;

		/// <summary>
		/// Public field that gives the 2 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T2 m_P2;
		
		/// <summary>
		/// Public (but not intended for) empty ctor for type introspection.
		/// </summary>
		public Record() { }

		/// <summary>
		/// This is the single non-public instance constructor that RecordBase reads by reflection.
		/// Its three parameters follow the cell order.
		/// </summary>
		internal Record(T0 p0, T1 p1, T2 p2) {
			// The first argument goes to cell 0.
			m_P0 = p0;
			// The second argument goes to cell 1.
			m_P1 = p1;
			// The third argument goes to cell 2.
			m_P2 = p2;
		}
		/// <summary>
		/// Exposes the number of the record's cells.
		/// Same than 3 for <see cref="Record{T0,T1,T2}"/> instances.
		/// </summary>
		public override int RecordArity { get { return 3; } }

		/// <summary>
		/// Gets the <see cref="RecordCellValue"/> at the given index. 
		/// </summary>
		/// <param name="index">The index must be a zero or potive integer, strictly lower than 3.</param>
		/// <returns>A <see cref="RecordCellValue"/></returns>
		/// <exception cref="ArgumentOutOfRangeException">The input <paramref name="index"/> is negative or >= 3.</exception>
		/// <exception cref="NullReferenceException">The cell value is null.</exception>
		public override RecordCellValue this[int index] {
			// The index is validated first, so the switch only maps indexes 0 to 2.
			get {
				// Negative indexes are rejected here.
				if (index < 0)
					throw new ArgumentOutOfRangeException("index", "index must be a zero or positive integer.");
				// With three cells, any index of 3 or more is out of range.
				if (index >= 3)
					throw new ArgumentOutOfRangeException("index", "For a record with 3 cells, index must be strictly lower than 3.");
				// Index 0 falls through to the default branch, because the checks above exclude
				// every other unlisted value.
				switch (index) {
					// The value is paired with the cached kind of T0.
					default: return new RecordCellValue(m_P0, s_RecordCellType[0]);
					// Cell 1 uses kind slot 1.
					case 1: return new RecordCellValue(m_P1, s_RecordCellType[1]);
					// Cell 2 uses kind slot 2.
					case 2: return new RecordCellValue(m_P2, s_RecordCellType[2]);
				}
			}
		}

		/// <summary>
		/// This creates another Record&lt;T0,T1,T2&gt; from three values in cell order.
		/// </summary>
		internal override RecordBase CreateBrotherInstance(object[] parameters) {
			// A null array is rejected here.
			if (parameters == null) 
				throw new ArgumentNullException("parameters");
			// Exactly three values are required.
			if (parameters.Length != 3)
				throw new ArgumentException("parameters.Length must be equals to 3", "parameters");
			// The casts run left to right, so the first element that fails to convert determines
			// which exception is thrown.
			return new Record<T0,T1,T2>((T0)parameters[0], (T1)parameters[1], (T2)parameters[2]);
		}

		#region Internal static fields and static ctor
		/// <summary>
		/// The array is filled once for each closed type and then only read.
		/// </summary>
		static readonly RecordCellType[] s_RecordCellType;
				
		/// <summary>
		/// This is evaluated once for each distinct set of three type arguments.
		/// </summary>
		static Record() {
			// There is one slot per cell.
			s_RecordCellType = new RecordCellType[3];
			// Slot 0 holds the kind of T0.
			s_RecordCellType[0] = RecordCellTypeHelper.GetEnumValFromType(typeof(T0));
			// Slot 1 holds the kind of T1.
			s_RecordCellType[1] = RecordCellTypeHelper.GetEnumValFromType(typeof(T1));
			// Slot 2 holds the kind of T2.
			s_RecordCellType[2] = RecordCellTypeHelper.GetEnumValFromType(typeof(T2));
		}
		#endregion
	}
	#endregion

	#region Record<T0,T1,T2,T3>
	/// <summary>
	/// Encapsulates a four cells's record.
	/// </summary>
	/// <typeparam name="T0">Type of the 0 cell.</typeparam>
	/// <typeparam name="T1">Type of the 1 cell.</typeparam>
	/// <typeparam name="T2">Type of the 2 cell.</typeparam>
	/// <typeparam name="T3">Type of the 3 cell.</typeparam>
	[DebuggerDisplay("({m_P0},{m_P1},{m_P2},{m_P3})")]
	public sealed class Record<T0,T1,T2,T3> : RecordBase {

		/// <summary>
		/// Public field that gives the 0 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T0 m_P0;

		/// <summary>
		/// Public field that gives the 1 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T1 m_P1;

		/// <summary>
		/// Public field that gives the 2 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T2 m_P2;

		/// <summary>
		/// Public field that gives the 3 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T3 m_P3;
		
		/// <summary>
		/// Public (but not intended for) empty ctor for type introspection.
		/// </summary>
		public Record() { }

		/// <summary>
		/// This is the internal constructor found by RecordBase through reflection. It must stay
		/// the only non-public instance constructor of this type.
		/// </summary>
		internal Record(T0 p0, T1 p1, T2 p2, T3 p3) {
			// The first argument is stored in cell 0.
			m_P0 = p0;
			// The second argument is stored in cell 1.
			m_P1 = p1;
			// The third argument is stored in cell 2.
			m_P2 = p2;
			// The fourth argument is stored in cell 3.
			m_P3 = p3;
		}
		/// <summary>
		/// Exposes the number of the record's cells.
		/// Same than 4 for <see cref="Record{T0,T1,T2,T3}"/> instances.
		/// </summary>
		public override int RecordArity { get { return 4; } }

		/// <summary>
		/// Gets the <see cref="RecordCellValue"/> at the given index. 
		/// </summary>
		/// <param name="index">The index must be a zero or potive integer, strictly lower than 4.</param>
		/// <returns>A <see cref="RecordCellValue"/></returns>
		/// <exception cref="ArgumentOutOfRangeException">The input <paramref name="index"/> is negative or >= 4.</exception>
		/// <exception cref="NullReferenceException">The cell value is null.</exception>
		public override RecordCellValue this[int index] {
			// Both bounds are checked before the switch.
			get {
				// Negative indexes are rejected.
				if (index < 0)
					throw new ArgumentOutOfRangeException("index", "index must be a zero or positive integer.");
				// With four cells, the valid indexes are 0 to 3.
				if (index >= 4)
					throw new ArgumentOutOfRangeException("index", "For a record with 4 cells, index must be strictly lower than 4.");
				// Only index 0 reaches the default branch after the checks.
				switch (index) {
					// The default branch serves cell 0.
					default: return new RecordCellValue(m_P0, s_RecordCellType[0]);
					// Cell 1 is returned with kind slot 1.
					case 1: return new RecordCellValue(m_P1, s_RecordCellType[1]);
					// Cell 2 is returned with kind slot 2.
					case 2: return new RecordCellValue(m_P2, s_RecordCellType[2]);
					// Cell 3 is returned with kind slot 3.
					case 3: return new RecordCellValue(m_P3, s_RecordCellType[3]);
				}
			}
		}

		/// <summary>
		/// This builds a new record of the same closed type from four values in cell order.
		/// </summary>
		internal override RecordBase CreateBrotherInstance(object[] parameters) {
			// A null array is rejected.
			if (parameters == null) 
				throw new ArgumentNullException("parameters");
			// Exactly four values are required.
			if (parameters.Length != 4)
				throw new ArgumentException("parameters.Length must be equals to 4", "parameters");
			// Each value is cast to its cell type in turn. A value of the wrong type throws
			// InvalidCastException, and a null value bound for a non-nullable value type throws
			// NullReferenceException.
			return new Record<T0,T1,T2,T3>((T0)parameters[0], (T1)parameters[1], (T2)parameters[2], (T3)parameters[3]);
		}

		#region Internal static fields and static ctor
		/// <summary>
		/// The kinds are cached per closed generic type.
		/// </summary>
		static readonly RecordCellType[] s_RecordCellType;
				
		/// <summary>
		/// This runs once per closed type, before first use.
		/// </summary>
		static Record() {
			// There are four slots, indexed like the cells.
			s_RecordCellType = new RecordCellType[4];
			// Slot 0 holds the kind of T0.
			s_RecordCellType[0] = RecordCellTypeHelper.GetEnumValFromType(typeof(T0));
			// Slot 1 holds the kind of T1.
			s_RecordCellType[1] = RecordCellTypeHelper.GetEnumValFromType(typeof(T1));
			// Slot 2 holds the kind of T2.
			s_RecordCellType[2] = RecordCellTypeHelper.GetEnumValFromType(typeof(T2));
			// Slot 3 holds the kind of T3.
			s_RecordCellType[3] = RecordCellTypeHelper.GetEnumValFromType(typeof(T3));
		}
		#endregion
	}
	#endregion

	#region Record<T0,T1,T2,T3,T4>
	/// <summary>
	/// Encapsulates a five cells's record.
	/// </summary>
	/// <typeparam name="T0">Type of the 0 cell.</typeparam>
	/// <typeparam name="T1">Type of the 1 cell.</typeparam>
	/// <typeparam name="T2">Type of the 2 cell.</typeparam>
	/// <typeparam name="T3">Type of the 3 cell.</typeparam>
	/// <typeparam name="T4">Type of the 4 cell.</typeparam>
	[DebuggerDisplay("({m_P0},{m_P1},{m_P2},{m_P3},{m_P4})")]
	public sealed class Record<T0,T1,T2,T3,T4> : RecordBase {

		/// <summary>
		/// Public field that gives the 0 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T0 m_P0;

		/// <summary>
		/// Public field that gives the 1 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T1 m_P1;

		/// <summary>
		/// Public field that gives the 2 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T2 m_P2;

		/// <summary>
		/// Public field that gives the 3 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T3 m_P3;

		/// <summary>
		/// Public field that gives the 4 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T4 m_P4;
		
		/// <summary>
		/// Public (but not intended for) empty ctor for type introspection.
		/// </summary>
		public Record() { }

		/// <summary>
		/// This is the sole non-public instance constructor, which RecordBase fetches by
		/// reflection. Its parameters follow the cell order.
		/// </summary>
		internal Record(T0 p0, T1 p1, T2 p2, T3 p3, T4 p4) {
			// Cell 0 is assigned from the first argument.
			m_P0 = p0;
			// Cell 1 is assigned from the second argument.
			m_P1 = p1;
			// Cell 2 is assigned from the third argument.
			m_P2 = p2;
			// Cell 3 is assigned from the fourth argument.
			m_P3 = p3;
			// Cell 4 is assigned from the fifth argument.
			m_P4 = p4;
		}
		/// <summary>
		/// Exposes the number of the record's cells.
		/// Same than 5 for <see cref="Record{T0,T1,T2,T3,T4}"/> instances.
		/// </summary>
		public override int RecordArity { get { return 5; } }

		/// <summary>
		/// Gets the <see cref="RecordCellValue"/> at the given index. 
		/// </summary>
		/// <param name="index">The index must be a zero or potive integer, strictly lower than 5.</param>
		/// <returns>A <see cref="RecordCellValue"/></returns>
		/// <exception cref="ArgumentOutOfRangeException">The input <paramref name="index"/> is negative or >= 5.</exception>
		/// <exception cref="NullReferenceException">The cell value is null.</exception>
		public override RecordCellValue this[int index] {
			// The index is validated before any field is read.
			get {
				// Negative indexes are rejected.
				if (index < 0)
					throw new ArgumentOutOfRangeException("index", "index must be a zero or positive integer.");
				// With five cells, any index of 5 or more is out of range.
				if (index >= 5)
					throw new ArgumentOutOfRangeException("index", "For a record with 5 cells, index must be strictly lower than 5.");
				// After the checks, the default branch is reached only for index 0.
				switch (index) {
					// The default branch returns cell 0.
					default: return new RecordCellValue(m_P0, s_RecordCellType[0]);
					// Cell 1 is returned with kind slot 1.
					case 1: return new RecordCellValue(m_P1, s_RecordCellType[1]);
					// Cell 2 is returned with kind slot 2.
					case 2: return new RecordCellValue(m_P2, s_RecordCellType[2]);
					// Cell 3 is returned with kind slot 3.
					case 3: return new RecordCellValue(m_P3, s_RecordCellType[3]);
					// Cell 4 is returned with kind slot 4.
					case 4: return new RecordCellValue(m_P4, s_RecordCellType[4]);
				}
			}
		}

		/// <summary>
		/// This creates a sibling record with the same five type arguments.
		/// </summary>
		internal override RecordBase CreateBrotherInstance(object[] parameters) {
			// A null array is rejected.
			if (parameters == null) 
				throw new ArgumentNullException("parameters");
			// Exactly five values are required.
			if (parameters.Length != 5)
				throw new ArgumentException("parameters.Length must be equals to 5", "parameters");
			// The values are cast in order to T0 through T4, and a failed cast throws before the
			// record is built.
			return new Record<T0,T1,T2,T3,T4>((T0)parameters[0], (T1)parameters[1], (T2)parameters[2], (T3)parameters[3], (T4)parameters[4]);
		}

		#region Internal static fields and static ctor
		/// <summary>
		/// The cache belongs to each closed type.
		/// </summary>
		static readonly RecordCellType[] s_RecordCellType;
				
		/// <summary>
		/// This fills the cache once per closed type.
		/// </summary>
		static Record() {
			// There are five slots, one per cell.
			s_RecordCellType = new RecordCellType[5];
			// Slot 0 holds the kind of T0.
			s_RecordCellType[0] = RecordCellTypeHelper.GetEnumValFromType(typeof(T0));
			// Slot 1 holds the kind of T1.
			s_RecordCellType[1] = RecordCellTypeHelper.GetEnumValFromType(typeof(T1));
			// Slot 2 holds the kind of T2.
			s_RecordCellType[2] = RecordCellTypeHelper.GetEnumValFromType(typeof(T2));
			// Slot 3 holds the kind of T3.
			s_RecordCellType[3] = RecordCellTypeHelper.GetEnumValFromType(typeof(T3));
			// Slot 4 holds the kind of T4.
			s_RecordCellType[4] = RecordCellTypeHelper.GetEnumValFromType(typeof(T4));
		}
		#endregion
	}
	#endregion

	#region Record<T0,T1,T2,T3,T4,T5>
	/// <summary>
	/// Encapsulates a six cells's record.
	/// </summary>
	/// <typeparam name="T0">Type of the 0 cell.</typeparam>
	/// <typeparam name="T1">Type of the 1 cell.</typeparam>
	/// <typeparam name="T2">Type of the 2 cell.</typeparam>
	/// <typeparam name="T3">Type of the 3 cell.</typeparam>
	/// <typeparam name="T4">Type of the 4 cell.</typeparam>
	/// <typeparam name="T5">Type of the 5 cell.</typeparam>
	[DebuggerDisplay("({m_P0},{m_P1},{m_P2},{m_P3},{m_P4},{m_P5})")]
	public sealed class Record<T0,T1,T2,T3,T4,T5> : RecordBase {

		/// <summary>
		/// Public field that gives the 0 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T0 m_P0;

		/// <summary>
		/// Public field that gives the 1 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T1 m_P1;

		/// <summary>
		/// Public field that gives the 2 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T2 m_P2;

		/// <summary>
		/// Public field that gives the 3 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T3 m_P3;

		/// <summary>
		/// Public field that gives the 4 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T4 m_P4;

		/// <summary>
		/// Public field that gives the 5 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T5 m_P5;
		
		/// <summary>
		/// Public (but not intended for) empty ctor for type introspection.
		/// </summary>
		public Record() { }

		/// <summary>
		/// This is the only non-public instance constructor, as required by the reflection lookup
		/// in RecordBase.
		/// </summary>
		internal Record(T0 p0, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5) {
			// The first argument goes to cell 0.
			m_P0 = p0;
			// The second argument goes to cell 1.
			m_P1 = p1;
			// The third argument goes to cell 2.
			m_P2 = p2;
			// The fourth argument goes to cell 3.
			m_P3 = p3;
			// The fifth argument goes to cell 4.
			m_P4 = p4;
			// The sixth argument goes to cell 5.
			m_P5 = p5;
		}
		/// <summary>
		/// Exposes the number of the record's cells.
		/// Same than 6 for <see cref="Record{T0,T1,T2,T3,T4,T5}"/> instances.
		/// </summary>
		public override int RecordArity { get { return 6; } }

		/// <summary>
		/// Gets the <see cref="RecordCellValue"/> at the given index. 
		/// </summary>
		/// <param name="index">The index must be a zero or potive integer, strictly lower than 6.</param>
		/// <returns>A <see cref="RecordCellValue"/></returns>
		/// <exception cref="ArgumentOutOfRangeException">The input <paramref name="index"/> is negative or >= 6.</exception>
		/// <exception cref="NullReferenceException">The cell value is null.</exception>
		public override RecordCellValue this[int index] {
			// The bounds are checked before the switch.
			get {
				// Negative indexes are rejected.
				if (index < 0)
					throw new ArgumentOutOfRangeException("index", "index must be a zero or positive integer.");
				// With six cells, the valid indexes are 0 to 5.
				if (index >= 6)
					throw new ArgumentOutOfRangeException("index", "For a record with 6 cells, index must be strictly lower than 6.");
				// Index 0 is the only value that falls to the default branch.
				switch (index) {
					// The default branch returns cell 0.
					default: return new RecordCellValue(m_P0, s_RecordCellType[0]);
					// Cell 1 is returned with kind slot 1.
					case 1: return new RecordCellValue(m_P1, s_RecordCellType[1]);
					// Cell 2 is returned with kind slot 2.
					case 2: return new RecordCellValue(m_P2, s_RecordCellType[2]);
					// Cell 3 is returned with kind slot 3.
					case 3: return new RecordCellValue(m_P3, s_RecordCellType[3]);
					// Cell 4 is returned with kind slot 4.
					case 4: return new RecordCellValue(m_P4, s_RecordCellType[4]);
					// Cell 5 is returned with kind slot 5.
					case 5: return new RecordCellValue(m_P5, s_RecordCellType[5]);
				}
			}
		}

		/// <summary>
		/// This builds a new record of this closed type from six values.
		/// </summary>
		internal override RecordBase CreateBrotherInstance(object[] parameters) {
			// A null array is rejected.
			if (parameters == null) 
				throw new ArgumentNullException("parameters");
			// Exactly six values are required.
			if (parameters.Length != 6)
				throw new ArgumentException("parameters.Length must be equals to 6", "parameters");
			// Each element is cast to its matching type parameter, and any failed cast throws.
			return new Record<T0,T1,T2,T3,T4,T5>((T0)parameters[0], (T1)parameters[1], (T2)parameters[2], (T3)parameters[3], (T4)parameters[4], (T5)parameters[5]);
		}

		#region Internal static fields and static ctor
		/// <summary>
		/// The kinds are cached once per closed type.
		/// </summary>
		static readonly RecordCellType[] s_RecordCellType;
				
		/// <summary>
		/// This runs once for each closed type.
		/// </summary>
		static Record() {
			// There are six slots, one per cell.
			s_RecordCellType = new RecordCellType[6];
			// Slot 0 holds the kind of T0.
			s_RecordCellType[0] = RecordCellTypeHelper.GetEnumValFromType(typeof(T0));
			// Slot 1 holds the kind of T1.
			s_RecordCellType[1] = RecordCellTypeHelper.GetEnumValFromType(typeof(T1));
			// Slot 2 holds the kind of T2.
			s_RecordCellType[2] = RecordCellTypeHelper.GetEnumValFromType(typeof(T2));
			// Slot 3 holds the kind of T3.
			s_RecordCellType[3] = RecordCellTypeHelper.GetEnumValFromType(typeof(T3));
			// Slot 4 holds the kind of T4.
			s_RecordCellType[4] = RecordCellTypeHelper.GetEnumValFromType(typeof(T4));
			// Slot 5 holds the kind of T5.
			s_RecordCellType[5] = RecordCellTypeHelper.GetEnumValFromType(typeof(T5));
		}
		#endregion
	}
	#endregion

	#region Record<T0,T1,T2,T3,T4,T5,T6>
	/// <summary>
	/// Encapsulates a seven cells's record.
	/// </summary>
	/// <typeparam name="T0">Type of the 0 cell.</typeparam>
	/// <typeparam name="T1">Type of the 1 cell.</typeparam>
	/// <typeparam name="T2">Type of the 2 cell.</typeparam>
	/// <typeparam name="T3">Type of the 3 cell.</typeparam>
	/// <typeparam name="T4">Type of the 4 cell.</typeparam>
	/// <typeparam name="T5">Type of the 5 cell.</typeparam>
	/// <typeparam name="T6">Type of the 6 cell.</typeparam>
	[DebuggerDisplay("({m_P0},{m_P1},{m_P2},{m_P3},{m_P4},{m_P5},{m_P6})")]
	public sealed class Record<T0,T1,T2,T3,T4,T5,T6> : RecordBase {

		/// <summary>
		/// Public field that gives the 0 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T0 m_P0;

		/// <summary>
		/// Public field that gives the 1 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T1 m_P1;

		/// <summary>
		/// Public field that gives the 2 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T2 m_P2;

		/// <summary>
		/// Public field that gives the 3 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T3 m_P3;

		/// <summary>
		/// Public field that gives the 4 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T4 m_P4;

		/// <summary>
		/// Public field that gives the 5 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T5 m_P5;

		/// <summary>
		/// Public field that gives the 6 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T6 m_P6;
		
		/// <summary>
		/// Public (but not intended for) empty ctor for type introspection.
		/// </summary>
		public Record() { }

		/// <summary>
		/// This is the single non-public instance constructor, which RecordBase reads by
		/// reflection. Its parameters follow the cell order.
		/// </summary>
		internal Record(T0 p0, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5, T6 p6) {
			// The first argument is stored in cell 0.
			m_P0 = p0;
			// The second argument is stored in cell 1.
			m_P1 = p1;
			// The third argument is stored in cell 2.
			m_P2 = p2;
			// The fourth argument is stored in cell 3.
			m_P3 = p3;
			// The fifth argument is stored in cell 4.
			m_P4 = p4;
			// The sixth argument is stored in cell 5.
			m_P5 = p5;
			// The seventh argument is stored in cell 6.
			m_P6 = p6;
		}
		/// <summary>
		/// Exposes the number of the record's cells.
		/// Same than 7 for <see cref="Record{T0,T1,T2,T3,T4,T5,T6}"/> instances.
		/// </summary>
		public override int RecordArity { get { return 7; } }

		/// <summary>
		/// Gets the <see cref="RecordCellValue"/> at the given index. 
		/// </summary>
		/// <param name="index">The index must be a zero or potive integer, strictly lower than 7.</param>
		/// <returns>A <see cref="RecordCellValue"/></returns>
		/// <exception cref="ArgumentOutOfRangeException">The input <paramref name="index"/> is negative or >= 7.</exception>
		/// <exception cref="NullReferenceException">The cell value is null.</exception>
		public override RecordCellValue this[int index] {
			// The index is validated before the switch.
			get {
				// Negative indexes are rejected.
				if (index < 0)
					throw new ArgumentOutOfRangeException("index", "index must be a zero or positive integer.");
				// With seven cells, any index of 7 or more is out of range.
				if (index >= 7)
					throw new ArgumentOutOfRangeException("index", "For a record with 7 cells, index must be strictly lower than 7.");
				// The default branch serves only index 0.
				switch (index) {
					// The default branch returns cell 0.
					default: return new RecordCellValue(m_P0, s_RecordCellType[0]);
					// Cell 1 is returned with kind slot 1.
					case 1: return new RecordCellValue(m_P1, s_RecordCellType[1]);
					// Cell 2 is returned with kind slot 2.
					case 2: return new RecordCellValue(m_P2, s_RecordCellType[2]);
					// Cell 3 is returned with kind slot 3.
					case 3: return new RecordCellValue(m_P3, s_RecordCellType[3]);
					// Cell 4 is returned with kind slot 4.
					case 4: return new RecordCellValue(m_P4, s_RecordCellType[4]);
					// Cell 5 is returned with kind slot 5.
					case 5: return new RecordCellValue(m_P5, s_RecordCellType[5]);
					// Cell 6 is returned with kind slot 6.
					case 6: return new RecordCellValue(m_P6, s_RecordCellType[6]);
				}
			}
		}

		/// <summary>
		/// This creates a sibling record with the same seven type arguments.
		/// </summary>
		internal override RecordBase CreateBrotherInstance(object[] parameters) {
			// A null array is rejected.
			if (parameters == null) 
				throw new ArgumentNullException("parameters");
			// Exactly seven values are required.
			if (parameters.Length != 7)
				throw new ArgumentException("parameters.Length must be equals to 7", "parameters");
			// The values are cast in cell order, and a failed cast throws.
			return new Record<T0,T1,T2,T3,T4,T5,T6>((T0)parameters[0], (T1)parameters[1], (T2)parameters[2], (T3)parameters[3], (T4)parameters[4], (T5)parameters[5], (T6)parameters[6]);
		}

		#region Internal static fields and static ctor
		/// <summary>
		/// The kinds are cached per closed type.
		/// </summary>
		static readonly RecordCellType[] s_RecordCellType;
				
		/// <summary>
		/// This fills the cache once per closed type.
		/// </summary>
		static Record() {
			// There are seven slots.
			s_RecordCellType = new RecordCellType[7];
			// Slot 0 holds the kind of T0.
			s_RecordCellType[0] = RecordCellTypeHelper.GetEnumValFromType(typeof(T0));
			// Slot 1 holds the kind of T1.
			s_RecordCellType[1] = RecordCellTypeHelper.GetEnumValFromType(typeof(T1));
			// Slot 2 holds the kind of T2.
			s_RecordCellType[2] = RecordCellTypeHelper.GetEnumValFromType(typeof(T2));
			// Slot 3 holds the kind of T3.
			s_RecordCellType[3] = RecordCellTypeHelper.GetEnumValFromType(typeof(T3));
			// Slot 4 holds the kind of T4.
			s_RecordCellType[4] = RecordCellTypeHelper.GetEnumValFromType(typeof(T4));
			// Slot 5 holds the kind of T5.
			s_RecordCellType[5] = RecordCellTypeHelper.GetEnumValFromType(typeof(T5));
			// Slot 6 holds the kind of T6.
			s_RecordCellType[6] = RecordCellTypeHelper.GetEnumValFromType(typeof(T6));
		}
		#endregion
	}
	#endregion

	#region Record<T0,T1,T2,T3,T4,T5,T6,T7>
	/// <summary>
	/// Encapsulates a eight cells's record.
	/// </summary>
	/// <typeparam name="T0">Type of the 0 cell.</typeparam>
	/// <typeparam name="T1">Type of the 1 cell.</typeparam>
	/// <typeparam name="T2">Type of the 2 cell.</typeparam>
	/// <typeparam name="T3">Type of the 3 cell.</typeparam>
	/// <typeparam name="T4">Type of the 4 cell.</typeparam>
	/// <typeparam name="T5">Type of the 5 cell.</typeparam>
	/// <typeparam name="T6">Type of the 6 cell.</typeparam>
	/// <typeparam name="T7">Type of the 7 cell.</typeparam>
	[DebuggerDisplay("({m_P0},{m_P1},{m_P2},{m_P3},{m_P4},{m_P5},{m_P6},{m_P7})")]
	public sealed class Record<T0,T1,T2,T3,T4,T5,T6,T7> : RecordBase {

		/// <summary>
		/// Public field that gives the 0 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T0 m_P0;

		/// <summary>
		/// Public field that gives the 1 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T1 m_P1;

		/// <summary>
		/// Public field that gives the 2 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T2 m_P2;

		/// <summary>
		/// Public field that gives the 3 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T3 m_P3;

		/// <summary>
		/// Public field that gives the 4 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T4 m_P4;

		/// <summary>
		/// Public field that gives the 5 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T5 m_P5;

		/// <summary>
		/// Public field that gives the 6 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T6 m_P6;

		/// <summary>
		/// Public field that gives the 7 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T7 m_P7;
		
		/// <summary>
		/// Public (but not intended for) empty ctor for type introspection.
		/// </summary>
		public Record() { }

		/// <summary>
		/// This is the only non-public instance constructor that RecordBase locates by reflection.
		/// </summary>
		internal Record(T0 p0, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5, T6 p6, T7 p7) {
			// Cell 0 is assigned from the first argument.
			m_P0 = p0;
			// Cell 1 is assigned from the second argument.
			m_P1 = p1;
			// Cell 2 is assigned from the third argument.
			m_P2 = p2;
			// Cell 3 is assigned from the fourth argument.
			m_P3 = p3;
			// Cell 4 is assigned from the fifth argument.
			m_P4 = p4;
			// Cell 5 is assigned from the sixth argument.
			m_P5 = p5;
			// Cell 6 is assigned from the seventh argument.
			m_P6 = p6;
			// Cell 7 is assigned from the eighth argument.
			m_P7 = p7;
		}
		/// <summary>
		/// Exposes the number of the record's cells.
		/// Same than 8 for <see cref="Record{T0,T1,T2,T3,T4,T5,T6,T7}"/> instances.
		/// </summary>
		public override int RecordArity { get { return 8; } }

		/// <summary>
		/// Gets the <see cref="RecordCellValue"/> at the given index. 
		/// </summary>
		/// <param name="index">The index must be a zero or potive integer, strictly lower than 8.</param>
		/// <returns>A <see cref="RecordCellValue"/></returns>
		/// <exception cref="ArgumentOutOfRangeException">The input <paramref name="index"/> is negative or >= 8.</exception>
		/// <exception cref="NullReferenceException">The cell value is null.</exception>
		public override RecordCellValue this[int index] {
			// Both bounds are checked first.
			get {
				// Negative indexes are rejected.
				if (index < 0)
					throw new ArgumentOutOfRangeException("index", "index must be a zero or positive integer.");
				// With eight cells, the valid indexes are 0 to 7.
				if (index >= 8)
					throw new ArgumentOutOfRangeException("index", "For a record with 8 cells, index must be strictly lower than 8.");
				// Only index 0 reaches the default branch.
				switch (index) {
					// The default branch returns cell 0.
					default: return new RecordCellValue(m_P0, s_RecordCellType[0]);
					// Cell 1 is returned with kind slot 1.
					case 1: return new RecordCellValue(m_P1, s_RecordCellType[1]);
					// Cell 2 is returned with kind slot 2.
					case 2: return new RecordCellValue(m_P2, s_RecordCellType[2]);
					// Cell 3 is returned with kind slot 3.
					case 3: return new RecordCellValue(m_P3, s_RecordCellType[3]);
					// Cell 4 is returned with kind slot 4.
					case 4: return new RecordCellValue(m_P4, s_RecordCellType[4]);
					// Cell 5 is returned with kind slot 5.
					case 5: return new RecordCellValue(m_P5, s_RecordCellType[5]);
					// Cell 6 is returned with kind slot 6.
					case 6: return new RecordCellValue(m_P6, s_RecordCellType[6]);
					// Cell 7 is returned with kind slot 7.
					case 7: return new RecordCellValue(m_P7, s_RecordCellType[7]);
				}
			}
		}

		/// <summary>
		/// This builds a sibling record of this closed type from eight values.
		/// </summary>
		internal override RecordBase CreateBrotherInstance(object[] parameters) {
			// A null array is rejected.
			if (parameters == null) 
				throw new ArgumentNullException("parameters");
			// Exactly eight values are required.
			if (parameters.Length != 8)
				throw new ArgumentException("parameters.Length must be equals to 8", "parameters");
			// The values are cast in order, and the first failing cast throws.
			return new Record<T0,T1,T2,T3,T4,T5,T6,T7>((T0)parameters[0], (T1)parameters[1], (T2)parameters[2], (T3)parameters[3], (T4)parameters[4], (T5)parameters[5], (T6)parameters[6], (T7)parameters[7]);
		}

		#region Internal static fields and static ctor
		/// <summary>
		/// The kinds are cached per closed type.
		/// </summary>
		static readonly RecordCellType[] s_RecordCellType;
				
		/// <summary>
		/// This runs once per closed type.
		/// </summary>
		static Record() {
			// There are eight slots.
			s_RecordCellType = new RecordCellType[8];
			// Slot 0 holds the kind of T0.
			s_RecordCellType[0] = RecordCellTypeHelper.GetEnumValFromType(typeof(T0));
			// Slot 1 holds the kind of T1.
			s_RecordCellType[1] = RecordCellTypeHelper.GetEnumValFromType(typeof(T1));
			// Slot 2 holds the kind of T2.
			s_RecordCellType[2] = RecordCellTypeHelper.GetEnumValFromType(typeof(T2));
			// Slot 3 holds the kind of T3.
			s_RecordCellType[3] = RecordCellTypeHelper.GetEnumValFromType(typeof(T3));
			// Slot 4 holds the kind of T4.
			s_RecordCellType[4] = RecordCellTypeHelper.GetEnumValFromType(typeof(T4));
			// Slot 5 holds the kind of T5.
			s_RecordCellType[5] = RecordCellTypeHelper.GetEnumValFromType(typeof(T5));
			// Slot 6 holds the kind of T6.
			s_RecordCellType[6] = RecordCellTypeHelper.GetEnumValFromType(typeof(T6));
			// Slot 7 holds the kind of T7.
			s_RecordCellType[7] = RecordCellTypeHelper.GetEnumValFromType(typeof(T7));
		}
		#endregion
	}
	#endregion

	#region Record<T0,T1,T2,T3,T4,T5,T6,T7,T8>
	/// <summary>
	/// Encapsulates a nine cells's record.
	/// </summary>
	/// <typeparam name="T0">Type of the 0 cell.</typeparam>
	/// <typeparam name="T1">Type of the 1 cell.</typeparam>
	/// <typeparam name="T2">Type of the 2 cell.</typeparam>
	/// <typeparam name="T3">Type of the 3 cell.</typeparam>
	/// <typeparam name="T4">Type of the 4 cell.</typeparam>
	/// <typeparam name="T5">Type of the 5 cell.</typeparam>
	/// <typeparam name="T6">Type of the 6 cell.</typeparam>
	/// <typeparam name="T7">Type of the 7 cell.</typeparam>
	/// <typeparam name="T8">Type of the 8 cell.</typeparam>
	[DebuggerDisplay("({m_P0},{m_P1},{m_P2},{m_P3},{m_P4},{m_P5},{m_P6},{m_P7},{m_P8})")]
	public sealed class Record<T0,T1,T2,T3,T4,T5,T6,T7,T8> : RecordBase {

		/// <summary>
		/// Public field that gives the 0 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T0 m_P0;

		/// <summary>
		/// Public field that gives the 1 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T1 m_P1;

		/// <summary>
		/// Public field that gives the 2 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T2 m_P2;

		/// <summary>
		/// Public field that gives the 3 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T3 m_P3;

		/// <summary>
		/// Public field that gives the 4 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T4 m_P4;

		/// <summary>
		/// Public field that gives the 5 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T5 m_P5;

		/// <summary>
		/// Public field that gives the 6 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T6 m_P6;

		/// <summary>
		/// Public field that gives the 7 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T7 m_P7;

		/// <summary>
		/// Public field that gives the 8 cell value.
		/// This field is marked as public so that it can be seen and used by any <see cref="System.Reflection">Reflection API</see>.
		/// Its underlying metadata token is stored, it can be used to castagain an existing System.Object instance to 
		/// one of the ctor-only-with default-visibility Record<T0>/Record<T0,T2>/.../Record<T0>/Record<T0,T2,...,T16> type.
		/// </summary>
		public readonly T8 m_P8;
		
		/// <summary>
		/// Public (but not intended for) empty ctor for type introspection.
		/// </summary>
		public Record() { }

		/// <summary>
		/// This is the single non-public instance constructor used by the reflection lookup in
		/// RecordBase. Its parameters follow the cell order.
		/// </summary>
		internal Record(T0 p0, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5, T6 p6, T7 p7, T8 p8) {
			// The first argument goes to cell 0.
			m_P0 = p0;
			// The second argument goes to cell 1.
			m_P1 = p1;
			// The third argument goes to cell 2.
			m_P2 = p2;
			// The fourth argument goes to cell 3.
			m_P3 = p3;
			// The fifth argument goes to cell 4.
			m_P4 = p4;
			// The sixth argument goes to cell 5.
			m_P5 = p5;
			// The seventh argument goes to cell 6.
			m_P6 = p6;
			// The eighth argument goes to cell 7.
			m_P7 = p7;
			// The ninth argument goes to cell 8.
			m_P8 = p8;
		}
		/// <summary>
		/// Exposes the number of the record's cells.
		/// Same than 9 for <see cref="Record{T0,T1,T2,T3,T4,T5,T6,T7,T8}"/> instances.
		/// </summary>
		public override int RecordArity { get { return 9; } }

		/// <summary>
		/// Gets the <see cref="RecordCellValue"/> at the given index. 
		/// </summary>
		/// <param name="index">The index must be a zero or potive integer, strictly lower than 9.</param>
		/// <returns>A <see cref="RecordCellValue"/></returns>
		/// <exception cref="ArgumentOutOfRangeException">The input <paramref name="index"/> is negative or >= 9.</exception>
		/// <exception cref="NullReferenceException">The cell value is null.</exception>
		public override RecordCellValue this[int index] {
			// The index is validated before any cell is read.
			get {
				// Negative indexes are rejected.
				if (index < 0)
					throw new ArgumentOutOfRangeException("index", "index must be a zero or positive integer.");
				// With nine cells, any index of 9 or more is out of range.
				if (index >= 9)
					throw new ArgumentOutOfRangeException("index", "For a record with 9 cells, index must be strictly lower than 9.");
				// After the checks, only index 0 reaches the default branch.
				switch (index) {
					// The default branch returns cell 0.
					default: return new RecordCellValue(m_P0, s_RecordCellType[0]);
					// Cell 1 is returned with kind slot 1.
					case 1: return new RecordCellValue(m_P1, s_RecordCellType[1]);
					// Cell 2 is returned with kind slot 2.
					case 2: return new RecordCellValue(m_P2, s_RecordCellType[2]);
					// Cell 3 is returned with kind slot 3.
					case 3: return new RecordCellValue(m_P3, s_RecordCellType[3]);
					// Cell 4 is returned with kind slot 4.
					case 4: return new RecordCellValue(m_P4, s_RecordCellType[4]);
					// Cell 5 is returned with kind slot 5.
					case 5: return new RecordCellValue(m_P5, s_RecordCellType[5]);
					// Cell 6 is returned with kind slot 6.
					case 6: return new RecordCellValue(m_P6, s_RecordCellType[6]);
					// Cell 7 is returned with kind slot 7.
					case 7: return new RecordCellValue(m_P7, s_RecordCellType[7]);
					// Cell 8 is returned with kind slot 8.
					case 8: return new RecordCellValue(m_P8, s_RecordCellType[8]);
				}
			}
		}

		/// <summary>
		/// This creates a sibling record with the same nine type arguments.
		/// </summary>
		internal override RecordBase CreateBrotherInstance(object[] parameters) {
			// A null array is rejected.
			if (parameters == null) 
				throw new ArgumentNullException("parameters");
			// Exactly nine values are required.
			if (parameters.Length != 9)
				throw new ArgumentException("parameters.Length must be equals to 9", "parameters");
			// Each value is cast to its cell type in order, and a failed cast throws before the
			// record is built.
			return new Record<T0,T1,T2,T3,T4,T5,T6,T7,T8>((T0)parameters[0], (T1)parameters[1], (T2)parameters[2], (T3)parameters[3], (T4)parameters[4], (T5)parameters[5], (T6)parameters[6], (T7)parameters[7], (T8)parameters[8]);
		}

		#region Internal static fields and static ctor
		/// <summary>
		/// The kinds are cached per closed type.
		/// </summary>
		static readonly RecordCellType[] s_RecordCellType;
				
		/// <summary>
		/// This fills the cache once per closed type.
		/// </summary>
		static Record() {
			// There are nine slots, one per cell.
			s_RecordCellType = new RecordCellType[9];
			// Slot 0 holds the kind of T0.
			s_RecordCellType[0] = RecordCellTypeHelper.GetEnumValFromType(typeof(T0));
			// Slot 1 holds the kind of T1.
			s_RecordCellType[1] = RecordCellTypeHelper.GetEnumValFromType(typeof(T1));
			// Slot 2 holds the kind of T2.
			s_RecordCellType[2] = RecordCellTypeHelper.GetEnumValFromType(typeof(T2));
			// Slot 3 holds the kind of T3.
			s_RecordCellType[3] = RecordCellTypeHelper.GetEnumValFromType(typeof(T3));
			// Slot 4 holds the kind of T4.
			s_RecordCellType[4] = RecordCellTypeHelper.GetEnumValFromType(typeof(T4));
			// Slot 5 holds the kind of T5.
			s_RecordCellType[5] = RecordCellTypeHelper.GetEnumValFromType(typeof(T5));
			// Slot 6 holds the kind of T6.
			s_RecordCellType[6] = RecordCellTypeHelper.GetEnumValFromType(typeof(T6));
			// Slot 7 holds the kind of T7.
			s_RecordCellType[7] = RecordCellTypeHelper.GetEnumValFromType(typeof(T7));
			// Slot 8 holds the kind of T8.
			s_RecordCellType[8] = RecordCellTypeHelper.GetEnumValFromType(typeof(T8));
		}
		#endregion
	}
	#endregion

}
