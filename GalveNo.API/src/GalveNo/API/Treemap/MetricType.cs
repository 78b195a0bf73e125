/*
 * Four metric kinds, zero to three, from lines of code to comment percentage.
 */
namespace GalveNo.API.Treemap
{
	public enum MetricType
	{
		NbLinesOfCode = 0,
		MaintainabilityIndex = 1,
		CyclomaticComplexity = 2,
		PercentageComment = 3
	}
}
