/*
 * Holds a ten-cell query record in public readonly fields, one per type parameter, reachable by
 * zero-based position through RecordBase. For each closed set of type arguments, a static
 * constructor converts each type parameter to a RecordCellType once and stores the ten results in
 * a shared array. The indexer rejects out-of-range positions, then returns the chosen field
 * together with its cached cell type as a RecordCellValue. CreateBrotherInstance makes another
 * record of the same closed type from an object array of exactly ten values.
 */
namespace NDepend.CodeQuery {
	public sealed class Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9> : RecordBase {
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
		/// One RecordCellType per cell, in field order. Every distinct closed type has its own
		/// copy, computed by the static constructor, and all instances of that closed type share
		/// it.
		/// </summary>
		private static readonly RecordCellType[] s_RecordCellType;

		/// <summary>
		/// Produces a record whose ten cells all hold the default value of their types.
		/// </summary>
		public Record() {
		}

		/// <summary>
		/// Copies each argument into the field with the same number, p0 to m_P0 up to p9 to m_P9.
		/// </summary>
		internal Record(T0 p0, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5, T6 p6, T7 p7, T8 p8, T9 p9) {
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
		}

		/// <summary>Get the arity of the record.</summary>
		public override int RecordArity => 10;

		/// <summary>Get the recordCell at index.</summary>
		/// <param name="index">Zero based element's index</param>
		public override RecordCellValue this[int index] {
			get {
				// The lower bound is checked first, so -5 fails with the non-negative message even
				// though it is also outside the upper bound.
				if (index < 0) {
					throw new System.ArgumentOutOfRangeException("index", "index must be a zero or positive integer.");
				}
				// Accepts 0 through 9 only; index 10 throws, matching RecordArity.
				if (!(index < 10)) {
					throw new System.ArgumentOutOfRangeException("index", "For a record with 10 cells, index must be strictly lower than 10.");
				}
				switch (index) {
					// Only index 0 can land here, since the checks above exclude every other value
					// not listed in the cases.
					default:
						return new RecordCellValue(this.m_P0, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[0]);
					case 1:
						return new RecordCellValue(this.m_P1, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[1]);
					case 2:
						return new RecordCellValue(this.m_P2, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[2]);
					case 3:
						return new RecordCellValue(this.m_P3, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[3]);
					case 4:
						return new RecordCellValue(this.m_P4, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[4]);
					case 5:
						return new RecordCellValue(this.m_P5, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[5]);
					case 6:
						return new RecordCellValue(this.m_P6, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[6]);
					case 7:
						return new RecordCellValue(this.m_P7, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[7]);
					case 8:
						return new RecordCellValue(this.m_P8, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[8]);
					case 9:
						return new RecordCellValue(this.m_P9, Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[9]);
				}
			}
		}

		/// <summary>
		/// Builds a fresh record with the same type arguments as this one, using the given values;
		/// nothing is copied from this instance.
		/// </summary>
		internal override RecordBase CreateBrotherInstance(object[] parameters) {
			if (parameters == null) {
				throw new System.ArgumentNullException("parameters");
			}
			// Exactly ten values are required; passing the eleven values meant for the eleven-cell
			// record throws ArgumentException.
			if (!(parameters.Length == 10)) {
				throw new System.ArgumentException("parameters.Length must be equals to 10", "parameters");
			}
			// Casts run from position 0 to 9, so the first element that does not match its type
			// parameter throws InvalidCastException. A null element aimed at a non-nullable value
			// type throws NullReferenceException.
			return new Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>((T0)parameters[0], (T1)parameters[1], (T2)parameters[2], (T3)parameters[3], (T4)parameters[4], (T5)parameters[5], (T6)parameters[6], (T7)parameters[7], (T8)parameters[8], (T9)parameters[9]);
		}

		/// <summary>
		/// Executed by the runtime once per closed type, before first use; an exception from
		/// GetEnumValFromType becomes TypeInitializationException for that closed type.
		/// </summary>
		static Record() {
			// Sized to the arity, 10, so positions 0 to 9 in the indexer always find an entry set
			// below.
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType = new RecordCellType[10];
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[0] = RecordCellTypeHelper.GetEnumValFromType(typeof(T0));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[1] = RecordCellTypeHelper.GetEnumValFromType(typeof(T1));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[2] = RecordCellTypeHelper.GetEnumValFromType(typeof(T2));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[3] = RecordCellTypeHelper.GetEnumValFromType(typeof(T3));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[4] = RecordCellTypeHelper.GetEnumValFromType(typeof(T4));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[5] = RecordCellTypeHelper.GetEnumValFromType(typeof(T5));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[6] = RecordCellTypeHelper.GetEnumValFromType(typeof(T6));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[7] = RecordCellTypeHelper.GetEnumValFromType(typeof(T7));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[8] = RecordCellTypeHelper.GetEnumValFromType(typeof(T8));
			Record<T0, T1, T2, T3, T4, T5, T6, T7, T8, T9>.s_RecordCellType[9] = RecordCellTypeHelper.GetEnumValFromType(typeof(T9));
		}
	}
}
