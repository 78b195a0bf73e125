using NDepend.CodeQuery;

namespace NDepend.CodeModel {
   /// <summary>
   /// A row of a query result: <see cref="RecordBase"/> and the <see cref="Record{T0}"/> series.
   /// </summary>
   public interface IRecord {
      /// <summary>Gets the number of cells of this record.</summary>
      int RecordArity { get; }

      /// <summary>Gets the cell at <paramref name="index"/>.</summary>
      RecordCellValue this[int index] { get; }
   }
}
