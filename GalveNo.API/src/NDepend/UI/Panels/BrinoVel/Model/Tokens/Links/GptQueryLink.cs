/*
 * Carries a query text and the chat it belongs to alongside the token held by the ResponseLink
 * base; both values can be replaced freely through their properties.
 */
namespace NDepend.UI.Panels.BrinoVel.Model.Tokens.Links;

///Allow GPT to generate a link that runs a IxlaVel Code Query.
public partial class GptQueryLink : global::BrinoVel.Model.Tokens.Links.ResponseLink
{
    private string m_Query;
    private global::BrinoVel.Model.BrinoVelChat m_Chat;

    /// <summary>
    /// The base always receives LinkKind.None here.
    /// </summary>
    public GptQueryLink(string token, string query, global::BrinoVel.Model.BrinoVelChat chat)
        : base(token, global::BrinoVel.Model.Tokens.Links.LinkKind.None, "")
    {
        m_Query = query;
        m_Chat = chat;
    }

    public string Query { get => m_Query; set => m_Query = value; }
    public global::BrinoVel.Model.BrinoVelChat Chat { get => m_Chat; set => m_Chat = value; }
}
