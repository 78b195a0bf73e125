/*
 * Supplies dashboard data; the optional flag chooses whether issues are included.
 */
using GalveNo.API.Dashboard;

namespace GalveNo.API.CodeModel
{
    public interface IXDataProvider
    {
        DashboardData GetDashboardData(bool includeIssues = true);
    }
}
