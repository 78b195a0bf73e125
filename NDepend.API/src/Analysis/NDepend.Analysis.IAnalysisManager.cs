/*
 * Declares an analysis manager whose comparison dialog returns an older and a newer project and
 * result reference through out parameters.
 */
namespace NDepend.Analysis
{
    public interface IAnalysisManager
    {
        bool ShowDialogBuildComparison(nint ownerWindowHandle, out NDepend.Project.IProject projectOlder, 
            out IAnalysisResultRef analysisResultRefOlder, out NDepend.Project.IProject projectNewer, 
            out IAnalysisResultRef analysisResultRefNewer);
    }
}
