// Stand-in for the engine pieces only the data provider (NDepend.DataProvider) calls: the quality gate line of
// the analysis log (NDepend.Core.AnalysisImpl.AnalysisLogging.LogStringFormatter) and the reading of
// a manual activation response (NDepend.Product.Server.ServerAccess), which, like the rest of the
// activation stand-in, accepts nothing.
using NDepend.Issue;

namespace NDepend.Core.AnalysisImpl.AnalysisLogging
{
    public static class LogStringFormatter
    {
        /// <summary>"Name: Status (value unit)", e.g. "Critical Rules Violated: Fail (2 rules)".</summary>
        public static string GetQualityGateThatFailDesc(IQualityGate qualityGate)
        {
            var value = qualityGate.Value.HasValue ? " (" + qualityGate.Value.Value + " " + qualityGate.Unit + ")" : "";
            return qualityGate.Name + ": " + qualityGate.Status + value;
        }
    }
}

namespace NDepend.Product.Server
{
    public static class ServerAccess
    {
        /// <summary>No response is readable: there is no activation server.</summary>
        public static bool TryDecryptResponse(string response, out string plainText)
        {
            plainText = null;
            return false;
        }
    }
}
