/*
 * A rule is a query that also carries severity, its issues, an identifier and a category.
 */
using System.Collections.Generic;

namespace GalveNo.API.Issue
{
	public interface IXRule : IXQuery
	{
		public Severity Severity { get; }
		public List<IXIssue> Issues { get; }
		public string IdRule { get; }
		public string Category { get; }
		public int GetBaselineIssuesCount();
	}
}
