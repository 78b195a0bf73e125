namespace GalveNo.API.Treemap
{
	/// <summary>
	/// Metric whose change between two analyses is shown; None turns the diff display off.
	/// </summary>
	public enum DiffMetricType
	{
		None = 0,
		LOC = 1,
		Maintainability = 2,
		CC = 3,
		AddedIssues = 4,
		FixedIssues = 5,
		EfferentCoupling = 6,
		Comments = 7,
		CoveragePercent = 8
	}
}
