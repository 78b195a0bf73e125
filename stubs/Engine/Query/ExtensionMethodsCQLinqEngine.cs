// Stand-in for the engine's CQLinq extension methods on code elements (m.Issues(), t.AllIssues(),
// t.WasAdded(), t.WasRemoved(), m.CodeWasChanged(), t.OlderVersion(), codeBase.OlderVersion(),
// t.IsGlobal) that query texts use. They read the issues set and the compare context of the query
// run whose code base holds the element: rows are enumerated after the script returns, so the run's
// context stays reachable from its code bases.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using NDepend.CodeModel;
using NDepend.Core.CodeQueryImpl.InternalAPI.Compilation;
using NDepend.Issue;

namespace NDepend.Reserved.CQLinq
{
    public static class ExtensionMethodsCQLinqEngine
    {
        static readonly ConditionalWeakTable<ICodeBase, CQLinqContext> s_Contexts = new ConditionalWeakTable<ICodeBase, CQLinqContext>();

        internal static void Register(CQLinqContext context)
        {
            foreach (var codeBase in new[] { context.codeBase, context.compareContext?.OlderCodeBase, context.compareContext?.NewerCodeBase })
            {
                if (codeBase != null) s_Contexts.AddOrUpdate(codeBase, context);
            }
        }

        static CQLinqContext Context(ICodeElement codeElement)
        {
            var codeBase = codeElement as ICodeBase ?? (codeElement as NDepend.Core.CodeModelImpl.NodeBase)?.ParentCodeBase;
            return codeBase != null && s_Contexts.TryGetValue(codeBase, out var context) ? context : null;
        }

        static ICompareContext Compare(ICodeElement codeElement) => Context(codeElement)?.compareContext;

        public static IEnumerable<IIssue> Issues(this ICodeElement codeElement) => Context(codeElement)?.context.IssuesSet?.Issues(codeElement) ?? Enumerable.Empty<IIssue>();
        public static IEnumerable<IIssue> AllIssues(this ICodeElement codeElement) => Context(codeElement)?.context.IssuesSet?.AllIssuesIn(codeElement) ?? Enumerable.Empty<IIssue>();

        public static bool WasAdded(this ICodeElement codeElement) => Compare(codeElement)?.WasAdded(codeElement) ?? false;
        public static bool WasRemoved(this ICodeElement codeElement) => Compare(codeElement)?.WasRemoved(codeElement) ?? false;
        public static bool WasChanged(this ICodeElement codeElement) => Compare(codeElement)?.WasChanged(codeElement) ?? false;
        public static bool CodeWasChanged(this ICodeContainer codeContainer) => Compare(codeContainer)?.CodeWasChanged(codeContainer) ?? false;
        public static T OlderVersion<T>(this T codeElement) where T : class, ICodeElement => Compare(codeElement)?.OlderVersion(codeElement);
        public static T NewerVersion<T>(this T codeElement) where T : class, ICodeElement => Compare(codeElement)?.NewerVersion(codeElement);
        public static ICodeBase OlderVersion(this ICodeBase codeBase) => Compare(codeBase)?.OlderCodeBase;

        extension(IType type)
        {
            /// <summary>The type that holds a source's global functions and variables; the model builds none.</summary>
            public bool IsGlobal => false;
        }
    }
}
