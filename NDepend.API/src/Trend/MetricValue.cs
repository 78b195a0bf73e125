namespace NDepend.Trend {
   /// <summary>
   /// Immutable pairing of a Metric with a float value. MetricName and MetricUnit read through to
   /// the stored Metric on each access.
   /// </summary>
   public struct MetricValue {
	  private readonly Metric m_Metric;
	  private readonly float m_Value;

	  public MetricValue(Metric metric, float value) {
		 this.m_Metric = metric;
		 this.m_Value = value;
	  }

	  public Metric Metric => m_Metric;

	  public string MetricName => m_Metric.Name;
	  public string MetricUnit => m_Metric.Unit;

	  public float Value => m_Value;
   }
}
