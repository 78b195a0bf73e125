/*
 * Declares a loaded analysis result with its reference, code base and code-extracted rules.
 */
namespace NDepend.Analysis
{

    public interface IAnalysisResult
    {
        IAnalysisResultRef AnalysisResultRef { get; }
        NDepend.CodeModel.ICodeBase CodeBase { get; }
        NDepend.CodeQuery.IGroup RulesExtractedFromCode { get; }
    }
}
