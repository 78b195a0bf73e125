using System.Collections.Generic;
using BrinoVel.Model.Tokens;
using BrinoVel.Model.Tokens.Links;
using NDepend.UI.Panels.BrinoVel.Model.Tokens.Links;

namespace BrinoVel.Model.Responses
{
    /// <summary>
    /// An answer of the AI assistant as the chat draws it: its text cut into tokens, where a
    /// token whose text is the key of a link or a component is drawn as that link or component.
    /// </summary>
    public class AIResponse
    {
        public List<AIToken> Tokens { get; set; } = new List<AIToken>();
        public Dictionary<string, ResponseLink> Links { get; set; } = new Dictionary<string, ResponseLink>();
        public Dictionary<string, ComponentToken> Components { get; set; } = new Dictionary<string, ComponentToken>();

        /// <summary>
        /// Cuts the text into tokens at spaces, keeping each line break as a token of its own. A
        /// word that is the key of a link or component becomes that link or component.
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
                {
                    if (Links.TryGetValue(word, out ResponseLink link))
                        Tokens.Add(link);
                    else if (Components.TryGetValue(word, out ComponentToken component))
                        Tokens.Add(component);
                    else
                        Tokens.Add(new AIToken(word));
                }
            }
        }

        /// <summary>
        /// Adds a link to a web page and returns the key to put in the text where it goes.
        /// </summary>
        public string AddURLLink(string text, string url)
        {
            return AddLink(new ResponseLink(text, LinkKind.URL, url));
        }

        /// <summary>
        /// Adds a link that opens a panel and returns the key to put in the text where it goes.
        /// </summary>
        public string AddGoToPanelLink(string text, PanelKind panelKind)
        {
            return AddLink(new GoToPanelLink(text, panelKind));
        }

        string AddLink(ResponseLink link)
        {
            string key = "#link" + Links.Count + "#";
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
