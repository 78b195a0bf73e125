namespace GalveNo.GUI.Components
{
    /// <summary>
    /// Ce and Ca are set from outside, while TotalCoupling and Instability are recomputed from them
    /// on every read.
    /// </summary>
    public class NodeMetrics
    {
        #region Public Properties

        // ID of the node
        public int NodeId { get; set; }

        // Raw counts
        public int EfferentCoupling { get; set; }  // Out-degree (Ce)
        public int AfferentCoupling { get; set; }  // In-degree (Ca)
        public int TotalCoupling => EfferentCoupling + AfferentCoupling;

        // Instability (I_n = Ce/(Ca + Ce))
        public double Instability => (EfferentCoupling + AfferentCoupling) == 0
            ? 0
            : (double)EfferentCoupling / (EfferentCoupling + AfferentCoupling);

        // Graph Centrality Measures
        public double Closeness { get; set; }          // Average distance to all others (lower = more central)
        public double HarmonicCloseness { get; set; }  // Sum of inverse distances (higher = more central)
        public double Betweenness { get; set; }        // Count of shortest paths passing through node
        public double PageRank { get; set; }           // Network Influence Score (higher = more influential)

        #endregion
    }
}
