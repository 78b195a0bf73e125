namespace GalveNo.API.Dashboard
{
    /// <summary>
    /// The quality insights of a scope: for each insight, how many elements it finds, their
    /// debt, and the query that lists them (an insight not computed finds nothing).
    /// </summary>
    public class InsightsData
    {
        public InsightAction BigClasses { get; set; } = new InsightAction();
        public InsightAction ClassesNaming { get; set; } = new InsightAction();
        public InsightAction ClassesWithManyBases { get; set; } = new InsightAction();
        public InsightAction ClassesWithManyFields { get; set; } = new InsightAction();
        public InsightAction ClassesWithManyMethods { get; set; } = new InsightAction();
        public InsightAction ClassesWithPoorCohesion { get; set; } = new InsightAction();
        public InsightAction ClassesWithTooManyBases { get; set; } = new InsightAction();
        public InsightAction ClassesWithTooManyFields { get; set; } = new InsightAction();
        public InsightAction ClassesWithTooManyMethods { get; set; } = new InsightAction();
        public InsightAction ClassesWithVeryPoorCohesion { get; set; } = new InsightAction();
        public InsightAction ComplexMethods { get; set; } = new InsightAction();
        public InsightAction CriticalIssues { get; set; } = new InsightAction();
        public InsightAction FieldsNaming { get; set; } = new InsightAction();
        public InsightAction HighIssuesInMostUsed { get; set; } = new InsightAction();
        public InsightAction HighlyCoupledMethods { get; set; } = new InsightAction();
        public InsightAction LowIssues { get; set; } = new InsightAction();
        public InsightAction ManySRPClasses { get; set; } = new InsightAction();
        public InsightAction MediumIssues { get; set; } = new InsightAction();
        public InsightAction MediumIssuesInMostUsed { get; set; } = new InsightAction();
        public InsightAction MethodsNaming { get; set; } = new InsightAction();
        public InsightAction MethodsWithManyParams { get; set; } = new InsightAction();
        public InsightAction MethodsWithManyVars { get; set; } = new InsightAction();
        public InsightAction MethodsWithTooManyParams { get; set; } = new InsightAction();
        public InsightAction MethodsWithTooManyVars { get; set; } = new InsightAction();
        public InsightAction MostBigClasses { get; set; } = new InsightAction();
        public InsightAction MostComplexMethods { get; set; } = new InsightAction();
        public InsightAction NewClassesWithPoorCohesion { get; set; } = new InsightAction();
        public InsightAction NewClassesWithVeryPoorCohesion { get; set; } = new InsightAction();
        public InsightAction NewCriticalIssues { get; set; } = new InsightAction();
        public InsightAction NewCriticalRulesIssues { get; set; } = new InsightAction();
        public InsightAction NewHighIssues { get; set; } = new InsightAction();
        public InsightAction NewHighIssuesInMostUsed { get; set; } = new InsightAction();
        public InsightAction NewHighRulesIssues { get; set; } = new InsightAction();
        public InsightAction NewHighlyCoupledMethods { get; set; } = new InsightAction();
        public InsightAction NewLowIssues { get; set; } = new InsightAction();
        public InsightAction NewLowRulesIssues { get; set; } = new InsightAction();
        public InsightAction NewManySRPClasses { get; set; } = new InsightAction();
        public InsightAction NewMediumIssues { get; set; } = new InsightAction();
        public InsightAction NewMediumIssuesInMostUsed { get; set; } = new InsightAction();
        public InsightAction NewMediumRulesIssues { get; set; } = new InsightAction();
        public InsightAction NewSRPClasses { get; set; } = new InsightAction();
        public InsightAction NewTooHighlyCoupledMethods { get; set; } = new InsightAction();
        public InsightAction NotCommentedAbstractTypes { get; set; } = new InsightAction();
        public InsightAction NotCommentedBigMethods { get; set; } = new InsightAction();
        public InsightAction NotCommentedBigTypes { get; set; } = new InsightAction();
        public InsightAction NotCommentedComplexMethods { get; set; } = new InsightAction();
        public InsightAction NotCoveredMostUsed { get; set; } = new InsightAction();
        public InsightAction NotTolaretedHighIssues { get; set; } = new InsightAction();
        public InsightAction NotWellCoveredMethods { get; set; } = new InsightAction();
        public InsightAction PartiallyCommentedAbstractTypes { get; set; } = new InsightAction();
        public InsightAction PartiallyCommentedBigMethods { get; set; } = new InsightAction();
        public InsightAction PartiallyCommentedBigTypes { get; set; } = new InsightAction();
        public InsightAction PartiallyCommentedComplexMethods { get; set; } = new InsightAction();
        public InsightAction SRPClasses { get; set; } = new InsightAction();
        public InsightAction TolaretedHighIssues { get; set; } = new InsightAction();
        public InsightAction TooHighlyCoupledMethods { get; set; } = new InsightAction();
    }
}
