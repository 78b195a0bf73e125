/*
 * Metric token that derives its background color from its rank.
 */
using GalveNo.API.ExtensionMethods;

namespace BrinoVel.Model.Tokens
{
    public class DebtRankToken : MetricToken
    {
        public string BackColor => RED_GREEN_LONG_RANGE.GetColorByRank(RANK, "Black");
    }
}
