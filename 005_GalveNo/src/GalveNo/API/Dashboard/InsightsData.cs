namespace GalveNo.API.Dashboard
{
    /// <summary>
    /// The quality insights of a scope: for each insight, how many elements it finds, their
    /// debt, and the query that lists them.
    /// </summary>
    public class InsightsData
    {
        public InsightAction BigClasses { get; set; }
        public InsightAction ClassesNaming { get; set; }
        public InsightAction ClassesWithManyBases { get; set; }
        public InsightAction ClassesWithManyFields { get; set; }
        public InsightAction ClassesWithManyMethods { get; set; }
        public InsightAction ClassesWithPoorCohesion { get; set; }
        public InsightAction ClassesWithTooManyBases { get; set; }
        public InsightAction ClassesWithTooManyFields { get; set; }
        public InsightAction ClassesWithTooManyMethods { get; set; }
        public InsightAction ClassesWithVeryPoorCohesion { get; set; }
        public InsightAction ComplexMethods { get; set; }
        public InsightAction CriticalIssues { get; set; }
        public InsightAction FieldsNaming { get; set; }
        public InsightAction HighIssuesInMostUsed { get; set; }
        public InsightAction HighlyCoupledMethods { get; set; }
        public InsightAction LowIssues { get; set; }
        public InsightAction ManySRPClasses { get; set; }
        public InsightAction MediumIssues { get; set; }
        public InsightAction MediumIssuesInMostUsed { get; set; }
        public InsightAction MethodsNaming { get; set; }
        public InsightAction MethodsWithManyParams { get; set; }
        public InsightAction MethodsWithManyVars { get; set; }
        public InsightAction MethodsWithTooManyParams { get; set; }
        public InsightAction MethodsWithTooManyVars { get; set; }
        public InsightAction MostBigClasses { get; set; }
        public InsightAction MostComplexMethods { get; set; }
        public InsightAction NewClassesWithPoorCohesion { get; set; }
        public InsightAction NewClassesWithVeryPoorCohesion { get; set; }
        public InsightAction NewCriticalIssues { get; set; }
        public InsightAction NewCriticalRulesIssues { get; set; }
        public InsightAction NewHighIssues { get; set; }
        public InsightAction NewHighIssuesInMostUsed { get; set; }
        public InsightAction NewHighRulesIssues { get; set; }
        public InsightAction NewHighlyCoupledMethods { get; set; }
        public InsightAction NewLowIssues { get; set; }
        public InsightAction NewLowRulesIssues { get; set; }
        public InsightAction NewManySRPClasses { get; set; }
        public InsightAction NewMediumIssues { get; set; }
        public InsightAction NewMediumIssuesInMostUsed { get; set; }
        public InsightAction NewMediumRulesIssues { get; set; }
        public InsightAction NewSRPClasses { get; set; }
        public InsightAction NewTooHighlyCoupledMethods { get; set; }
        public InsightAction NotCommentedAbstractTypes { get; set; }
        public InsightAction NotCommentedBigMethods { get; set; }
        public InsightAction NotCommentedBigTypes { get; set; }
        public InsightAction NotCommentedComplexMethods { get; set; }
        public InsightAction NotCoveredMostUsed { get; set; }
        public InsightAction NotTolaretedHighIssues { get; set; }
        public InsightAction NotWellCoveredMethods { get; set; }
        public InsightAction PartiallyCommentedAbstractTypes { get; set; }
        public InsightAction PartiallyCommentedBigMethods { get; set; }
        public InsightAction PartiallyCommentedBigTypes { get; set; }
        public InsightAction PartiallyCommentedComplexMethods { get; set; }
        public InsightAction SRPClasses { get; set; }
        public InsightAction TolaretedHighIssues { get; set; }
        public InsightAction TooHighlyCoupledMethods { get; set; }
    }
}
