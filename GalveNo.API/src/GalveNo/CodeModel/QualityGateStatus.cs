namespace GalveNo.CodeModel
{
	/// <summary>
	/// Ordered by seriousness, so a higher value means a worse gate outcome.
	/// </summary>
	public enum QualityGateStatus
	{
		Pass = 0,
		Warn = 1,
		Fail = 2,
		// Names the screens use: a synonym takes the value of the name above that means the same.
		Passed = Pass,
		Warning = Warn,
		Failed = Fail
	}
}
