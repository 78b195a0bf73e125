/*
 * Exposes only a quality gate's name; nothing else is required.
 */
namespace GalveNo.API.Issue
{
	public interface IXQualityGate
	{
		public string Name { get; }
	}
}
