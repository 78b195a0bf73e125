/*
 * Abstract base that implements ITrendStore with every member abstract. A concrete store must
 * supply the most recent save date, the years that hold values, loading by year, and saving or
 * removing metric values by date, with or without a label.
 */
using System;
using System.Collections.Generic;

namespace NDepend.Trend {
   internal abstract class TrendStoreContract : ITrendStore {
      public abstract DateTime DateOfMostRecentSave { get; }

      public abstract IEnumerable<uint> GetYearsContainingValuesDescending();

      public abstract DateTime? GetDateOfMostRecentSave();

      public abstract IHistoryData Load(IEnumerable<uint> years);

      public abstract void SaveMetricValues(DateTime date, IEnumerable<MetricValue> metricsValues, string label);

      public abstract void SaveMetricValues(DateTime date, IEnumerable<MetricValue> metricsValues);

      public abstract void RemoveMetricValues(DateTime date);
   }
}
