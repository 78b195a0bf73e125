/*
 * Represents a thirteen-cell query record. Each cell lives in a public readonly field typed by its
 * own type parameter and can be read by zero-based position through the RecordBase indexer. For
 * every closed combination of type arguments, the static constructor resolves the thirteen type
 * parameters to RecordCellType values once and caches them in a shared array. The indexer reads
 * from that array, so it never recomputes a type. CreateBrotherInstance lets code holding only a
 * RecordBase produce a new record of the same closed type from thirteen untyped values, with each
 * value cast back to its cell type.
 */
namespace NDepend.CodeQuery {
	public sealed class Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> : RecordBase {
		/// <summary>
		/// Get element 0 typed as <typeparamref name="T0" />
		/// </summary>
		public readonly T0 m_P0;
		/// <summary>
		/// Get element 1 typed as <typeparamref name="T1" />
		/// </summary>
		public readonly T1 m_P1;
		/// <summary>
		/// Get element 2 typed as <typeparamref name="T2" />
		/// </summary>
		public readonly T2 m_P2;
		/// <summary>
		/// Get element 3 typed as <typeparamref name="T3" />
		/// </summary>
		public readonly T3 m_P3;
		/// <summary>
		/// Get element 4 typed as <typeparamref name="T4" />
		/// </summary>
		public readonly T4 m_P4;
		/// <summary>
		/// Get element 5 typed as <typeparamref name="T5" />
		/// </summary>
		public readonly T5 m_P5;
		/// <summary>
		/// Get element 6 typed as <typeparamref name="T6" />
		/// </summary>
		public readonly T6 m_P6;
		/// <summary>
		/// Get element 7 typed as <typeparamref name="T7" />
		/// </summary>
		public readonly T7 m_P7;
		/// <summary>
		/// Get element 8 typed as <typeparamref name="T8" />
		/// </summary>
		public readonly T8 m_P8;
		/// <summary>
		/// Get element 9 typed as <typeparamref name="T9" />
		/// </summary>
		public readonly T9 m_P9;
		/// <summary>
		/// Get element 10 typed as <typeparamref name="T10" />
		/// </summary>
		public readonly T10 m_P10;
		/// <summary>
		/// Get element 11 typed as <typeparamref name="T11" />
		/// </summary>
		public readonly T11 m_P11;
		/// <summary>
		/// Get element 12 typed as <typeparamref name="T12" />
		/// </summary>
		public readonly T12 m_P12;
		/// <summary>
		/// Cached cell kinds for positions 0 to 12, one per type parameter. The field is static in
		/// a generic class, so each closed type keeps a separate array that is shared by all of its
		/// instances. The static constructor fills it before any use.
		/// </summary>
		private static readonly RecordCellType[] s_RecordCellType;

		/// <summary>
		/// Gives a record with all thirteen cells set to their type's default, such as false for
		/// bool or null for a reference type.
		/// </summary>
		public Record() {
		}

		/// <summary>
		/// Positional assignment: the nth argument goes into m_Pn, from p0 through p12, and the
		/// fields cannot change after this constructor returns.
		/// </summary>
		internal Record(T0 p0, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5, T6 p6, T7 p7, T8 p8, T9 p9, T10 p10, T11 p11, T12 p12) {
			this.m_P0 = p0;
			this.m_P1 = p1;
			this.m_P2 = p2;
			this.m_P3 = p3;
			this.m_P4 = p4;
			this.m_P5 = p5;
			this.m_P6 = p6;
			this.m_P7 = p7;
			this.m_P8 = p8;
			this.m_P9 = p9;
			this.m_P10 = p10;
			this.m_P11 = p11;
			this.m_P12 = p12;
		}

		/// <summary>Get the arity of the record.</summary>
		public override int RecordArity => 13;

		/// <summary>Get the recordCell at index.</summary>
		/// <param name="index">Zero based element's index</param>
		public override RecordCellValue this[int index] {
			get {
				// Rejects negative positions first, for example -1, with an
				// ArgumentOutOfRangeException naming index.
				if (index < 0) {
					throw new System.ArgumentOutOfRangeException("index", "index must be a zero or positive integer.");
				}
				// Accepts 0 through 12; for example 13, the arity itself, is already out of range
				// and throws here.
				if (!(index < 13)) {
					throw new System.ArgumentOutOfRangeException("index", "For a record with 13 cells, index must be strictly lower than 13.");
				}
				// Each case returns the field with the matching number together with the cell type
				// cached at the same position in the static array.
				switch (index) {
					// The range checks leave 0 as the only value without an explicit case, so this
					// branch returns cell 0.
					default:
						return new RecordCellValue(this.m_P0, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[0]);
					case 1:
						return new RecordCellValue(this.m_P1, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[1]);
					case 2:
						return new RecordCellValue(this.m_P2, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[2]);
					case 3:
						return new RecordCellValue(this.m_P3, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[3]);
					case 4:
						return new RecordCellValue(this.m_P4, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[4]);
					case 5:
						return new RecordCellValue(this.m_P5, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[5]);
					case 6:
						return new RecordCellValue(this.m_P6, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[6]);
					case 7:
						return new RecordCellValue(this.m_P7, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[7]);
					case 8:
						return new RecordCellValue(this.m_P8, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[8]);
					case 9:
						return new RecordCellValue(this.m_P9, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[9]);
					case 10:
						return new RecordCellValue(this.m_P10, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[10]);
					case 11:
						return new RecordCellValue(this.m_P11, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[11]);
					case 12:
						return new RecordCellValue(this.m_P12, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[12]);
				}
			}
		}

		/// <summary>
		/// Creates another instance of this exact closed type from untyped values; the receiver
		/// supplies only its type arguments, not its cell values.
		/// </summary>
		internal override RecordBase CreateBrotherInstance(object[] parameters) {
			// A null array is rejected before its length is read.
			if (parameters == null) {
				throw new System.ArgumentNullException("parameters");
			}
			// Requires exactly 13 values; for example, an array of 12 throws ArgumentException
			// instead of leaving the last cell at its default.
			if (!(parameters.Length == 13)) {
				throw new System.ArgumentException("parameters.Length must be equals to 13", "parameters");
			}
			// Element i is cast to Ti, so the array must follow cell order. A wrong type throws
			// InvalidCastException, and null for a non-nullable value type throws
			// NullReferenceException.
			return new Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>((T0)parameters[0], (T1)parameters[1], (T2)parameters[2], (T3)parameters[3], (T4)parameters[4], (T5)parameters[5], (T6)parameters[6], (T7)parameters[7], (T8)parameters[8], (T9)parameters[9], (T10)parameters[10], (T11)parameters[11], (T12)parameters[12]);
		}

		/// <summary>
		/// The runtime runs this once for each closed type, before the first instance is created or
		/// a static member is used. If GetEnumValFromType throws for any type argument, the closed
		/// type fails with TypeInitializationException.
		/// </summary>
		static Record() {
			// Allocated with the arity, 13, so each position the indexer accepts has a slot, and
			// each slot is set below from the type parameter with the same number.
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType = new RecordCellType[13];
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[0] = RecordCellTypeHelper.GetEnumValFromType(typeof(T0));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[1] = RecordCellTypeHelper.GetEnumValFromType(typeof(T1));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[2] = RecordCellTypeHelper.GetEnumValFromType(typeof(T2));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[3] = RecordCellTypeHelper.GetEnumValFromType(typeof(T3));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[4] = RecordCellTypeHelper.GetEnumValFromType(typeof(T4));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[5] = RecordCellTypeHelper.GetEnumValFromType(typeof(T5));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[6] = RecordCellTypeHelper.GetEnumValFromType(typeof(T6));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[7] = RecordCellTypeHelper.GetEnumValFromType(typeof(T7));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[8] = RecordCellTypeHelper.GetEnumValFromType(typeof(T8));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[9] = RecordCellTypeHelper.GetEnumValFromType(typeof(T9));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[10] = RecordCellTypeHelper.GetEnumValFromType(typeof(T10));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[11] = RecordCellTypeHelper.GetEnumValFromType(typeof(T11));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>.s_RecordCellType[12] = RecordCellTypeHelper.GetEnumValFromType(typeof(T12));
		}
	}
}
