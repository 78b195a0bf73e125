/*
 * Describes a query by its name, description and query text.
 */
namespace GalveNo.API.Issue
{
	public interface IXQuery
	{
		public string Name { get; }
		public string Description { get; }
		public string QueryString { get; }
	}
}
