namespace SarifRuleGenerator
{
    /// <summary>
    /// A rule declared by a tool in a SARIF file: its id, short description, default level,
    /// category, and the tool's name.
    /// </summary>
    public class SarifRule
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Severity { get; set; }
        public string Category { get; set; }
        public string Tool { get; set; }
    }
}
