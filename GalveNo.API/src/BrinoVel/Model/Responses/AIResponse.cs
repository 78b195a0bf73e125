using System.Collections.Generic;
using BrinoVel.Model.Tokens;
using BrinoVel.Model.Tokens.Links;
using NDepend.UI.Panels.BrinoVel.Model.Tokens.Links;

namespace BrinoVel.Model.Responses
{
    /// <summary>
    /// An answer of the AI assistant as the chat draws it: its text cut into tokens. A token
    /// starting with "##" is the key of a link or a component of the answer, drawn in its place.
    /// </summary>
    public class AIResponse
    {
        public List<AIToken> Tokens { get; set; } = new List<AIToken>();
        public Dictionary<string, ResponseLink> Links { get; set; } = new Dictionary<string, ResponseLink>();
        public Dictionary<string, ComponentToken> Components { get; set; } = new Dictionary<string, ComponentToken>();

        /// <summary>
        /// Cuts the text into tokens at spaces, keeping each line break as a token of its own.
        /// </summary>
        public void SetTokens(string text)
        {
            Tokens.Clear();
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                    Tokens.Add(new AIToken("\n"));
                foreach (string word in lines[i].Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
                    Tokens.Add(new AIToken(word));
            }
        }

        /// <summary>
        /// Adds a link to a web page and returns its key, to put in the text where it goes.
        /// </summary>
        public string AddURLLink(string text, string url)
        {
            return AddLink(new ResponseLink(text, LinkKind.None, url));
        }

        /// <summary>
        /// Adds a link that opens a panel and returns its key, to put in the text where it goes.
        /// </summary>
        public string AddGoToPanelLink(string text, PanelKind panelKind)
        {
            return AddLink(new GoToPanelLink(text, panelKind));
        }

        string AddLink(ResponseLink link)
        {
            string key = "##link" + Links.Count;
            Links[key] = link;
            return key;
        }
    }

    /// <summary>
    /// A panel that a link of an answer opens.
    /// </summary>
    public enum PanelKind
    {
        Dashboard,
        DependencyGraph,
        DependencyMatrix
    }
}
