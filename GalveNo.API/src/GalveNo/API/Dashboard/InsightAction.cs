/*
 * Holds a count, a debt string and a query string, with no logic.
 */
namespace GalveNo.API.Dashboard
{
    public class InsightAction
    {
        public int Count { get; set; }

        public string Debt { get; set; }

        public string Query { get; set; }
    }
}
