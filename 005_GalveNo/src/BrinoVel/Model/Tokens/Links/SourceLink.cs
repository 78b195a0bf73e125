namespace BrinoVel.Model.Tokens.Links;

/// <summary>
/// Both properties are get-only, so a link's target is fixed once it is constructed.
/// </summary>
public class SourceLink : ResponseLink
{
	public string Filepath { get; }
	public int Line { get; }
}
