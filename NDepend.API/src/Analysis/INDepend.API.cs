/*
 * Declares the public contracts for analysis logging and the code model. These are enums that
 * grade log entries and describe how a comparison baseline was obtained, the shapes of log and
 * progress entries, and an interface hierarchy through which a code base, its containers and its
 * elements are queried. Code elements pair Is* kind tests with As* accessors. Containers report
 * size and coverage metrics as nullable values. Parents expose their children either directly or
 * recursively, with or without themselves.
 */
namespace NDepend.Analysis {
    public enum AnalysisLogCategory {
        Info,
        Warning,
        Error
    }

    public interface IAnalysisLog {
        AnalysisLogCategory Category { get; }
        string Description { get; }
    }

    public interface IIssueComputationLog {
        IssueComputationLogCategory Category { get; }
        string Description { get; }
    }

    public interface IProgressLog {
        /// <summary>
        /// The byte type bounds this estimate to 0 through 255, wider than a percentage needs.
        /// </summary>
        byte EstimatedPercentageDone { get; }
        string Description { get; }
    }

    public enum IssueComputationLogCategory {
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// The three outcomes are that a baseline reference was obtained for comparison, that no
    /// comparison is wanted, or that getting the reference failed.
    /// </summary>
    public enum TryGetAnalysisResultRefToCompareWithResult {
        DoCompareWith,
        DontCompare,
        ErrorGettingTheAnalysisResultRef
    }
}

namespace NDepend.CodeModel {
    /// <summary>
    /// A code base is itself a view and also exposes two further views, Application and ThirdParty.
    /// FalsePositives maps a string key to a list of entries.
    /// </summary>
    public interface ICodeBase : ICodeBaseView, ICodeElementParent, ICodeContainer, IUser, ICodeElement, IUsed {
        ICodeBaseView Application { get; }
        ICodeBaseView ThirdParty { get; }

        NDepend.Path.IAbsoluteFilePath AnalysisResultFilePath { get; }
        NDepend.Helpers.IReadOnlyCollection<ISourceFile> SourceFiles { get; }
        System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<IFalsePositive>> FalsePositives { get; }
    }

    /// <summary>
    /// Most metrics are nullable, so an absent value shows as null rather than zero.
    /// MaintainabilityIndex is a plain int, and CoverageDataAvailable sits beside the coverage
    /// values.
    /// </summary>
    public interface ICodeContainer : IUser, ICodeElement, IUsed {
        uint? NbBCInstructions { get; }
        uint? NbLinesOfCode { get; }
        int MaintainabilityIndex { get; }
        uint? NbLinesOfComment { get; }
        float? PercentageComment { get; }
        bool CoverageDataAvailable { get; }
        float? PercentageCoverage { get; }
        uint? NbLinesOfCodeCovered { get; }
        uint? NbLinesOfCodeNotCovered { get; }
    }

    public interface ICodeElement : IUsed {
        int UniqueID { get; }
        string Name { get; }
        string FullName { get; }
        string SimpleName { get; }
        ICodeBase ParentCodeBase { get; }
        ICodeElementParent Parent { get; }
        System.Collections.Generic.IEnumerable<ICodeElementParent> Parents { get; }
        bool IsThirdParty { get; }
        bool SourceFileDeclAvailable { get; }
        System.Collections.Generic.IEnumerable<ISourceDecl> SourceDecls { get; }

        bool IsCodeBase { get; }
        bool IsProject { get; }
        bool IsPackage { get; }
        bool IsMethod { get; }
        bool IsType { get; }
        bool IsField { get; }

        bool IsMember { get; }
        bool IsTypeOrMember { get; }
        bool IsCodeElementParent { get; }
        bool IsCodeContainer { get; }
        bool IsAttributeTarget { get; }

        bool IsInScope(string scope);
        ICodeBase AsCodeBase { get; }
        IProject AsProject { get; }
        IPackage AsPackage { get; }
        IType AsType { get; }
        IMethod AsMethod { get; }
        IField AsField { get; }
        IMember AsMember { get; }
        IMember AsTypeOrMember { get; }
        ICodeElementParent AsCodeElementParent { get; }
        ICodeContainer AsCodeContainer { get; }
        IAnnotationTarget AsAnnotationTarget { get; }
    }

    /// <summary>
    /// The four child sequences vary on two axes: direct or recursive, and whether the parent
    /// itself is included.
    /// </summary>
    public interface ICodeElementParent : ICodeContainer, IUser, ICodeElement, IUsed {
        System.Collections.Generic.IEnumerable<ICodeElement> DirectChildren { get; }
        System.Collections.Generic.IEnumerable<ICodeElement> MeAndDirectChildren { get; }
        System.Collections.Generic.IEnumerable<ICodeElement> RecursiveChildren { get; }
        System.Collections.Generic.IEnumerable<ICodeElement> MeAndRecursiveChildren { get; }

        System.Collections.Generic.IEnumerable<IPackage> ChildPackages { get; }
        System.Collections.Generic.IEnumerable<IType> ChildTypes { get; }
        System.Collections.Generic.IEnumerable<IMember> ChildTypesAndMembers { get; }
        System.Collections.Generic.IEnumerable<IMember> ChildMembers { get; }
        System.Collections.Generic.IEnumerable<IMethod> ChildMethods { get; }
        System.Collections.Generic.IEnumerable<IField> ChildFields { get; }

        /// <summary>
        /// These counts are nullable, like the container metrics.
        /// </summary>
        uint? NbMethods { get; }
        uint? NbFields { get; }
    }
}
