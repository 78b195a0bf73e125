namespace NDepend.UI.Panels.BrinoVel.Model.Tokens.Links;

/// <summary>
/// global:: is needed because, inside this namespace, BrinoVel would resolve to
/// NDepend.UI.Panels.BrinoVel.
/// </summary>
public class GptQueryLink : global::BrinoVel.Model.Tokens.Links.ResponseLink
{
    public string Query { get; }
    public global::BrinoVel.Model.BrinoVelChat Chat { get; }
}
