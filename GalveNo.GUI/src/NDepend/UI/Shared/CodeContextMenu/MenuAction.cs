/*
 * Numbers the actions of a code context menu in a ulong enum, with explicit values running from 0
 * to 35 and grouped by the view they act on.
 */
namespace NDepend.UI.Shared.CodeContextMenu;

public enum MenuAction : ulong
{
    /// <summary>
    /// The values are plain numbers, not bits, so combining them gives another action: 1 | 2 is 3,
    /// which is OpenReflectorDecl.
    /// </summary>
    None = 0,
    ExecuteCodeQuery = 1,

    // Code
    OpenSourceInIxlaVel = 2,
    OpenReflectorDecl = 3,
    DisassembleWithReflector = 4,
    DisassembleAndCompareWithReflector = 5,
    OpenSourceFileDecl = 6,
    OpenOlderSourceFileDecl = 7,
    OpenNewerSourceFileDecl = 8,
    OpenVisualNDependDecl = 9,
    GoToMethodReturnType = 10,
    GoToFieldType = 11,
    CompareSourceFileVersions = 12,

    // Skills
    Understand = 13,
    Refactor = 14,
    Resolve = 15,
    Document = 16,
    Test = 17,
    // The names the AI prompt page gives the same skills.
    Explain = Understand,
    ResolveIssue = Resolve,
    GenerateUnitTest = Test,

    // Dependency matrix
    ViewInternalDependenciesMatrix = 18,
    CopyToMatrixHeaderH = 19,
    CopyToMatrixHeaderV = 20,

    // Dependency graph
    ViewInternalDependenciesGraph = 21,
    FocusOnANodeInGraph = 22,
    AppendANodeToGraph = 23,
    AppendANodeWithDepsToGraph = 24,
    FocusOnAllCallsInGraph = 25,
    FocusOnUsedInGraph = 26,
    FocusOnUsingMeInGraph = 27,

    // Code metric view
    CenterOnMetricView = 28,
    ResetMetricViewWithMe = 29,

    // Code Explorer
    CopyFullNameToClipboard = 30,
    ShowInCodeInsight = 31,
    RebaseSourceFiles = 32,
    FocusOnANodeInSummary = 33,
    IgnoreIssues = 34,
    GoToRule = 35,
}
