namespace GalveNo.API.Treemap
{
	/// <summary>
	/// Criterion used to rank elements for the top list.
	/// </summary>
	public enum ZenithMetric
	{
		Biggest = 0,
		Complex = 1,
		Coupled = 2,
		Buggy = 3,
		Modified = 4,
		Popular = 5,
		// Names the screens use: a synonym takes the value of the name above that means the same.
		ZenithMetricCC = Complex,
		ZenithMetricCyclomaticComplexity = Complex,
		ZenithMetricBuggyMethods = Buggy,
		ZenithMetricModifiedMethods = Modified,
		Sg = 6,
		Count = 7
	}
}
