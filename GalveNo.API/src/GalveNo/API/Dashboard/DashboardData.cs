namespace GalveNo.API.Dashboard
{
    /// <summary>
    /// Everything the dashboard shows, in its four parts.
    /// </summary>
    public class DashboardData
    {
        public DashboardSummary DashboardSummary { get; set; }
        public DashboardIssues DashboardIssues { get; set; }
        public DashboardRules DashboardRules { get; set; }
        public DashboardQualityGates DashboardGates { get; set; }
    }
}
