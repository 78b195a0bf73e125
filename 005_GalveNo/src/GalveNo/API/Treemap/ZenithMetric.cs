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
		Popular = 5
	}
}
