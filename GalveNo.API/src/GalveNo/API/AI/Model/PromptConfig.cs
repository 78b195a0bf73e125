namespace GalveNo.API.AI.Model
{
    /// <summary>
    /// What the AI prompt of a code element asks for: the task, its focus, the style of the
    /// answer, its length, and the constraints the answer must keep.
    /// </summary>
    public class AiPromptConfig
    {
        public AiTask Task { get; set; }
        public AiFocus Focus { get; set; }
        public AiResponseStyle ResponseStyle { get; set; }
        public int MaxTokens { get; set; }
        public AiPromptConstraints Constraints { get; set; } = new AiPromptConstraints();
    }

    public class AiPromptConstraints
    {
        public bool PreservePublicAPI { get; set; }
        public bool PreserveBehavior { get; set; }
        public bool MinimalChanges { get; set; }
        public bool HighlightRisks { get; set; }
    }

    /// <summary>
    /// What the AI prompt of a code element tells about it besides its source.
    /// </summary>
    public class PromptContextConfig
    {
        public bool IncludeLOC { get; set; }
        public bool IncludeCyclomaticComplexity { get; set; }
        public bool IncludeMaintainabilityIndex { get; set; }
        public bool IncludeAfferentCoupling { get; set; }
        public bool IncludeEfferentCoupling { get; set; }
        public bool IncludeCriticalIssues { get; set; }
        public bool IncludeHighIssues { get; set; }
        public bool IncludeMediumIssues { get; set; }
        public bool IncludeLowIssues { get; set; }
        public bool IncludeCallingSignatures { get; set; }
        public bool IncludeCallingBodies { get; set; }
        public bool IncludeCalledSignatures { get; set; }
        public bool IncludeCalledBodies { get; set; }
    }

    /// <summary>
    /// Where an AI prompt was asked from, for the AI service's records.
    /// </summary>
    public class AITag
    {
        public string? Feature { get; set; }
        public string? Intent { get; set; }
        public string? Others { get; set; }
    }

    // The screens and the data provider name some values differently: a synonym takes the value
    // of the name that means the same.
    public enum AiTask
    {
        ExplainCode,
        ResolveIssues,
        Refactor,
        GenerateDocumentation,
        GenerateUnitTests,
        EnrichContext,
        Explain = ExplainCode,
        ExplainOnly = ExplainCode,
        ResolveIssue = ResolveIssues,
        Document = GenerateDocumentation,
        GenerateTests = GenerateUnitTests
    }

    public enum AiFocus
    {
        None,
        Performance,
        Maintainability,
        Security,
        General = None,
        SecurityReliability = Security
    }

    public enum AiResponseStyle
    {
        BulletPoints,
        ShortExplanation,
        DetailedAnalysis,
        CodeOnly,
        BulletSummary = BulletPoints,
        ConciseExplanation = ShortExplanation
    }
}
