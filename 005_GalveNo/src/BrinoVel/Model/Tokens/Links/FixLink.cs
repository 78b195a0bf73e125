namespace BrinoVel.Model.Tokens.Links;

public class FixLink : ResponseLink
{
	public string IssueMessage { get; }
	/// <summary>
	/// The issue location reuses SourceLink instead of its own path and line fields.
	/// </summary>
	public SourceLink SourceLink { get; }
	public string RuleName { get; }
}
