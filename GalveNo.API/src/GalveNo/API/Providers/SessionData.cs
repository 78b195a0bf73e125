using GalveNo.API.Dashboard;

namespace GalveNo.API.Providers
{
    /// <summary>
    /// Sent when a project is opened: its settings (as text), where they are stored, and the
    /// dashboard of its last analysis.
    /// </summary>
    public class SessionData
    {
        public string Settings { get; set; }
        public string SettingsPath { get; set; }
        public DashboardData DashboardData { get; set; }
    }
}
