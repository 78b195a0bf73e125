/*
 * Declares a reference to a stored analysis result that loads with or without a progress callback,
 * and that exposes its project, date and file paths.
 */
using System;

namespace NDepend.Analysis
{
    public interface IAnalysisResultRef
    {
        IAnalysisResult Load();
        IAnalysisResult Load(Action<IProgressLog> progressLogHandler);

        NDepend.Project.IProject Project { get; }
        DateTime Date { get; }
        NDepend.Path.IAbsoluteFilePath AnalysisResultFilePath { get; }
        NDepend.Path.IAbsoluteFilePath ReportFilePath { get; }
        bool IsHistoric { get; }
    }
}
