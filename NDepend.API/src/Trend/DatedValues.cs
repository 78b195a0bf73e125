using System;
using System.Collections.Generic;

namespace NDepend.Trend {
   /// <summary>
   /// One dated snapshot of several metric values, with an optional label.
   /// </summary>
   public struct DatedValues {
	  private readonly DateTime m_Date;
	  private readonly IEnumerable<MetricValue> m_MetricsValues;
	  private readonly string m_Label;

	  internal DatedValues(DateTime date, IEnumerable<MetricValue> metricsValues, string label) {
		 this.m_Date = date;
		 this.m_MetricsValues = metricsValues;
		 this.m_Label = label;
	  }

	  public DateTime Date => m_Date;

	  ///<summary>
	  /// Each enumerated <see cref="MetricValue"/> is the value of one metric at date <see cref="Date"/>.
	  ///</summary>
	  public IEnumerable<MetricValue> MetricsValues => m_MetricsValues;

	  /// <summary>
	  /// Only a null label makes this return false. Any other stored label is returned with true.
	  /// </summary>
	  public bool TryGetLabel(out string label) {
		 label = m_Label;
		 return m_Label != null;
	  }
   }
}
