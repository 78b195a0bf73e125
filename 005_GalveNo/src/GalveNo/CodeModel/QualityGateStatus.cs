namespace GalveNo.CodeModel
{
	/// <summary>
	/// Ordered by seriousness, so a higher value means a worse gate outcome.
	/// </summary>
	public enum QualityGateStatus
	{
		Pass = 0,
		Warn = 1,
		Fail = 2
	}
}
