namespace NDepend.UI.Panels.BrinoVel.Model.Tokens.Links;

/// <summary>
/// global:: is needed because, inside this namespace, BrinoVel would resolve to
/// NDepend.UI.Panels.BrinoVel.
/// </summary>
public partial class GptQueryLink : global::BrinoVel.Model.Tokens.Links.ResponseLink
{
#if false // Query and Chat are declared in GptQueryLink.cs.
    public string Query { get; }
    public global::BrinoVel.Model.BrinoVelChat Chat { get; }
#endif
}
