/*
 * Tree of query groups: each node holds child groups and queries.
 */
using System.Collections.Generic;

namespace GalveNo.API.Issue
{
	public interface IXQueryGroup
	{
		public List<IXQueryGroup> Childs { get; }
		public List<IXQuery> Rules { get; }
		public string Name { get; }
	}
}
