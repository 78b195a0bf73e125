/*
 * Severity values run from Low at zero up to Blocker at four.
 */
namespace GalveNo.API.Issue
{
	public enum Severity
	{
		Low,
		Medium,
		High,
		Critical,
		Blocker
	}
}
