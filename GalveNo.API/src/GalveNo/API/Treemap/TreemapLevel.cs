/*
 * Four levels, Project as zero through Method as three, in that order.
 */
namespace GalveNo.API.Treemap
{
	public enum TreemapLevel
	{
		Project = 0,
		Namespace = 1,
		Type = 2,
		Method = 3
	}
}
