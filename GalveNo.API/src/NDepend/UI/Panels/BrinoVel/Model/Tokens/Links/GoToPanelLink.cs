using BrinoVel.Model.Responses;

namespace NDepend.UI.Panels.BrinoVel.Model.Tokens.Links;

///Allow GPT to generate a go-to link that references a IxlaVel Panels.
public class GoToPanelLink : global::BrinoVel.Model.Tokens.Links.ResponseLink
{
    /// <summary>
    /// Panel this link opens; the base link kind is None with an empty target.
    /// </summary>
    private global::BrinoVel.Model.Responses.PanelKind m_kind;

    /// <summary>
    /// The token is passed to the base link; kind can be changed later through Kind.
    /// </summary>
    public GoToPanelLink(string token, global::BrinoVel.Model.Responses.PanelKind kind)
        : base(token, global::BrinoVel.Model.Tokens.Links.LinkKind.None, "")
    {
        m_kind = kind;
    }

    public global::BrinoVel.Model.Responses.PanelKind Kind { get => m_kind; set => m_kind = value; }
}
