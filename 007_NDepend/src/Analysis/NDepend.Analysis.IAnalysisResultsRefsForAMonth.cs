using System;
using NDepend.Helpers;
using NDepend.Path;

namespace NDepend.Analysis {

    /// <summary>
    /// Analysis result references grouped under the single month given by MonthDate.
    /// </summary>
    public interface IAnalysisResultsRefsForAMonth {
        DateTime MonthDate { get; }
        IReadOnlyList<IAnalysisResultRef> AnalysisResultRefs { get; }
    }
}
