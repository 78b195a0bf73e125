namespace NDepend.CodeQuery {
    /// <summary>Used to Serialize a query result.</summary>
    /// <remarks>This is used by NDepend to Serialize a query result. It is not recommended to use <c>RecordCellValue</c> directly. Use instead the <c>RecordBase</c> Linq query operators extension methods.</remarks>
    public class RecordCellValue {
        /// <summary>Value for members of this class.</summary>
        public readonly object m_UntypedValue;

        /// <summary>Value for members of this class.</summary>
        public readonly RecordCellType m_RecordCellType;

        /// <summary>
        /// Internal, so only this assembly creates cell values. Neither the value nor the kind is
        /// checked against the other, so the two can disagree if a caller passes mismatched
        /// arguments.
        /// </summary>
        internal RecordCellValue(object untypedValue, RecordCellType recordCellType) {
            m_UntypedValue = untypedValue;
            m_RecordCellType = recordCellType;
        }
    }
}
