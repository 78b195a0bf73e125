/*
 * Tree of rule groups, each with child groups, rules and an NbIssuesViolated count.
 */
using System.Collections.Generic;

namespace GalveNo.API.Issue
{
	public interface IXRuleGroup
	{
		public List<IXRuleGroup> Childs { get; }
		public List<IXRule> Rules { get; }
		public string Name { get; }
		public int NbIssuesViolated { get; }
	}
}
