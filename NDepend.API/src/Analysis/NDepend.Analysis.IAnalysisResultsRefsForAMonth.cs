/*
 * Groups analysis result references under one month's date, as a read-only list.
 */
using System;
using NDepend.Path;

namespace NDepend.Analysis {
using NDepend.Helpers;

    public interface IAnalysisResultsRefsForAMonth {
        DateTime MonthDate { get; }
        IReadOnlyList<IAnalysisResultRef> AnalysisResultRefs { get; }
    }
}
