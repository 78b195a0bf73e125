/*
 * Holds an issue message, rule name and source location as a response link.
 */
namespace BrinoVel.Model.Tokens.Links;

public class FixLink : ResponseLink
{
	public string IssueMessage { get; set; }
	public SourceLink SourceLink { get; set; }
	public string RuleName { get; set; }
}
