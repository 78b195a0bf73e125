using BrinoVel.Model.Tokens.Links;

namespace BrinoVel.Model.Tokens
{
    /// <summary>
    /// A piece of an answer of the AI assistant: a word, a line break, or (in the subclasses) a
    /// link, a metric, a component or an audit.
    /// </summary>
    public class AIToken
    {
        public AIToken(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
    }

    /// <summary>
    /// A token drawn as a component (a query grid, metrics, a call graph) built from its data.
    /// </summary>
    public class ComponentToken : AIToken
    {
        public ComponentToken(string text) : base(text)
        {
        }

        public string ComponentData { get; set; }
        public ActionKind ActionKind { get; set; }
        public ComponentKind ComponentKind { get; set; }
    }

    /// <summary>
    /// A metric value, drawn on the colour of its maintainability or of its debt rank.
    /// </summary>
    public class MetricToken : AIToken
    {
        /// <summary>
        /// Back colours from the worst rank (0, red) to the best (green).
        /// </summary>
        protected static readonly string[] RED_GREEN_LONG_RANGE = { "#FF0000", "#F77700", "#FFFF00", "#99FF65", "#33CC33" };

        public MetricToken() : base("")
        {
        }

        public AIToken Maintainability { get; set; }
        public DebtRankToken DebtRank { get; set; }

        /// <summary>
        /// The rank of the value on RED_GREEN_LONG_RANGE.
        /// </summary>
        public int RANK { get; set; }
    }

    /// <summary>
    /// An audit of a code element in an answer.
    /// </summary>
    public class AuditToken : AIToken
    {
        public AuditToken(string text) : base(text)
        {
        }
    }
}
