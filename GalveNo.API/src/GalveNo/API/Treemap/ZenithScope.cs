/*
 * Each scope's value equals its count, so Top10 casts to 10.
 */
namespace GalveNo.API.Treemap
{
	public enum ZenithScope
	{
		Top10 = 10,
		Top20 = 20
	}
}
