using System;
using System.Collections.Generic;
using NDepend.Helpers;

namespace NDepend.Trend {
   /// <summary>
   /// Abstract base that implements IHistoryData with every member abstract. A subclass must supply
   /// the descending years, the per-metric histories, the dated labels and the dated values.
   /// </summary>
   internal abstract class IHistoryDataContract : IHistoryData {
      public abstract IEnumerable<uint> YearsDescending { get; }

      public abstract IDictionary<string, IMetricHistory> MetricsHistories { get; }

      public abstract SortedDictionary<DateTime, string> DatedLabels { get; }

      public abstract NDepend.Helpers.IReadOnlyList<DatedValues> DatedValuesDescending { get; }
   }
}
