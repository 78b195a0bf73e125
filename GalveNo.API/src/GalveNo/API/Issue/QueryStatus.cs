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
		Disabled,
		// Names the screens and the data provider use: a synonym takes the value of the name above
		// that means the same.
		Ok = OK,
		Success = OK,
		Passed = QGPass,
		Warn = QGWarn,
		Failed = QGFail,
		Warning = 8,
		Crashed = 9,
		SyntaxError = 10,
		ManyIssues = 11,
		NoIssue = 12,
		Retry_in_progress = 13,
		Retry_Success = 14,
		Retry_Failure = 15,
		QUERY_NOT_EXECUTED = 16,
		QUERY_NOT_REFERENCE_JUSTMYCODE = 17,
		QUERY_DIFERENT_ASSEMBLIES_UNDER_ANALYSIS = 18,
		QUERY_INIT_METHOD_PROHIBITED = 19,
		QUERY_NO_TREND_METRICS = 20,
		ISSUES_ON_CURRENT_ANALYSIS = Warning
	}
}
