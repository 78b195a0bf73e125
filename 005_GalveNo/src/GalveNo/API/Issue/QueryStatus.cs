namespace GalveNo.API.Issue
{
	/// <summary>
	/// Outcome of running a query; values with the QG prefix apply to quality gates only.
	/// </summary>
	public enum QueryStatus
	{
		OK,
		Violated,
		Critical,
		Error,
		QGFail,
		QGWarn,
		QGPass,
		Disabled
	}
}
