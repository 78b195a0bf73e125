/*
 * Two dependency kinds, Direct as zero and Indirect as one.
 */
namespace GalveNo.API.Matrix
{
	public enum KindOfDependency
	{
		Direct = 0,
		Indirect = 1
	}
}
