namespace BrinoVel.Model.Tokens.Links
{
    /// <summary>
    /// A token of an answer drawn as a link; its data is what the link opens (a web address, a
    /// query ...).
    /// </summary>
    public class ResponseLink : AIToken
    {
        public ResponseLink(string text, LinkKind linkKind, string data) : base(text)
        {
            LinkKind = linkKind;
            Data = data;
        }

        /// <summary>
        /// For the links (FixLink, SourceLink) whose own properties say what they open.
        /// </summary>
        protected ResponseLink() : base("")
        {
        }

        public LinkKind LinkKind { get; set; }
        public string Data { get; set; }
    }

    public enum LinkKind
    {
        None
    }

    /// <summary>
    /// What a component of an answer shows of a code element.
    /// </summary>
    public enum ActionKind
    {
        Metrics,
        Synthesis,
        CallGraph,
        ShowMetrics = Metrics
    }

    public enum ComponentKind
    {
        Query,
        Metrics,
        Synthesis,
        CallGraph
    }
}
