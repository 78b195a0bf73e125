/*
 * Base contract shared by every code-model element: identity, file location, line and comment
 * metrics, issue counts and debt, plus a navigable parent-child tree and a usage graph.
 */
using System.Collections.Generic;
using KindOfNode = GalveNo.API.CodeModel.KindOfElement;

namespace GalveNo.API.CodeModel
{
    public interface IXCodeElement
    {
        string Name { get; }
        string SimpleName { get; }
        string FilePath { get; }
        int Id { get; }
        uint NbLinesOfCode { get; }
        uint NbLinesOfComment { get; }
        float PercentageComment { get; }

        List<IXCodeElement> Children { get; }
        /// <summary>
        /// Dependency edges in both directions: elements this one uses, and elements that use it.
        /// </summary>
        List<IXCodeElement> NodesThatIUse { get; }
        List<IXCodeElement> NodesWhichUseMe { get; }

        IXCodeElement Parent { get; set; }
        IXCodeElement GetParentOfKind(KindOfNode kind);

        KindOfNode KindOfNode { get; }

        bool IsThirdParty { get; }

        string Debt { get; }
        string DebtRating { get; }

        int NbIssues { get; }
        int NbCriticalIssues { get; }
        int NbHighIssues { get; }
        int NbLowIssues { get; }
        int NbMediumIssues { get; }

        IXProject ParentProject { get; }
        IXNamespace ParentNamespace { get; }
        IXType ParentType { get; }

        List<GalveNo.API.Issue.IXIssue> Issues { get; }
    }
}
