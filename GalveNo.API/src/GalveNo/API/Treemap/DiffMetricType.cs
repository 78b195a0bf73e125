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
		CoveragePercent = 8,
		// Names the screens use: a synonym takes the value of the name above that means the same.
		Reset = None,
		Loc = LOC,
		DiffMI = Maintainability,
		DiffCC = CC,
		DiffIssues = AddedIssues,
		DiffEC = EfferentCoupling,
		DiffCommentsPercentage = Comments,
		DiffCoveragePercentage = CoveragePercent
	}
}
