namespace BrinoVel.Model.Tokens.Links;

/// <summary>
/// Both properties are init-only, so a link's target is fixed once it is constructed.
/// </summary>
public class SourceLink : ResponseLink
{
	public string Filepath { get; init; }
	public int Line { get; init; }
}
