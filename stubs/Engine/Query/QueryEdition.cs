// Stand-in for the engine's query edition chain (NDepend.Core.CodeQueryImpl.InternalAPI.Edition,
// .SharedImpl.Edition, .ExecutionResult, .TopLevelImpl): the contexts the query editor compiles and
// runs a query in, the background compiler and runner the data provider's QueryExecutor drives, and
// the completion items offered while a query is typed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using NDepend.CodeModel;
using NDepend.CodeQuery;
using NDepend.Core.CodeQueryImpl.InternalAPI.Compilation;
using NDepend.Helpers;
using NDepend.Issue;
using NDepend.UI.Base.KernelInterface;
using NDepend.UI.Top.KernelImpl;

namespace NDepend.Core.CodeQueryImpl.InternalAPI
{
    /// <summary>What a query is compiled against: the session's code base, and the compare context when there is a baseline.</summary>
    public interface IQueryCompilationContext
    {
        bool IsDefined { get; }
        ICodeBase CodeBase { get; }
        ICompareContext CompareContext { get; }
    }

    public interface ICodeCompletioner
    {
        NDepend.Helpers.IReadOnlyList<ICompletionItem> GenerateCompletionItems(string queryString, int caret);
    }

    public interface IQueryEditionContext
    {
        IQueryCompilationContext QueryCompilationContext { get; }
        ICodeCompletioner CodeCompletioner { get; }
        bool AppStatusIsSessionOpening { get; }
    }

    public enum QueryExecutionCurrentStatus
    {
        Success,
        CannotExecuteBecauseParsingIssue,
        NotExecutedBecauseTimeout,
        CannotExcecuteBecauseDifferentAssembliesAnalyzed,
        CannotExecuteBecauseInitMethodProhibitedUsingOtherCode,
        ExecutionException,
    }

    /// <summary>The short outcome of a query the data provider shows in the queries tree.</summary>
    public sealed class QueryExecutionSuperficialResult
    {
        public QueryExecutionCurrentStatus CurrentStatus { get; internal set; }
        public KindOfCodeQueryExpression KindOfCodeQueryExpression { get; internal set; }
        public int NbViolations { get; internal set; }
        public int NbNodesMatched { get; internal set; }
    }

    /// <summary>The superficial results of a session's queries, by query string.</summary>
    public sealed class QueryExecutionSuperficialResultCache
    {
        internal readonly Dictionary<string, QueryExecutionSuperficialResult> m_Results = new Dictionary<string, QueryExecutionSuperficialResult>();
    }

    public static class QueryConstants
    {
        public const string NEW_QUERY_STRING_NAME = "New Query";
    }
}

namespace NDepend.Core.CodeQueryImpl.InternalAPI.ExecutionResult
{
    /// <summary>The success result as the query result grid reads it.</summary>
    public interface IQueryExecutionSuccessResultInternal : IQueryExecutionSuccessResult
    {
        QueryRelyOn RelyOn { get; }
        IQualityGate GetQualityGate();
        bool DoWeShowSeverityIconWithInterest();
    }

    public static partial class QueryExecutionResultHelper
    {
        public static string GetExecutionErrorDescription(IQueryExecutionResult result) =>
            result.Status == QueryExecutionStatus.TimeOut
                ? "The query execution timed out after " + result.ExecutionDuration.TotalSeconds.ToString("0.0") + " seconds."
                : "An exception occurred during the query execution: " + result.Exception?.Message;
    }
}

namespace NDepend.Core.CodeQueryImpl.InternalAPI.Edition
{
    /// <summary>The edition context of a kernel: queries compile against its current session.</summary>
    public sealed class QueryEditionContext : IQueryEditionContext, IQueryCompilationContext, ICodeCompletioner
    {
        readonly Kernel m_Kernel;

        public QueryEditionContext(Kernel kernel, object unused)
        {
            m_Kernel = kernel;
        }

        internal Kernel Kernel => m_Kernel;
        public IQueryCompilationContext QueryCompilationContext => this;
        public ICodeCompletioner CodeCompletioner => this;
        public bool AppStatusIsSessionOpening => m_Kernel.App.Status == AppStatus.CoreStartingUp;

        public bool IsDefined => CodeBase != null;
        public ICodeBase CodeBase => m_Kernel.Session?.State.CurrentAnalysisProperties?.NodeApplication;
        public ICompareContext CompareContext => m_Kernel.Session?.State.CompareContext;

        public NDepend.Helpers.IReadOnlyList<ICompletionItem> GenerateCompletionItems(string queryString, int caret) =>
            NDepend.Core.CodeQueryImpl.TopLevelImpl.QueryManagerImpl.Complete(queryString, caret);
    }
}

namespace NDepend.Core.CodeQueryImpl.SharedImpl.Edition
{
    using NDepend.Core.CodeQueryImpl.InternalAPI;
    using NDepend.Core.CodeQueryImpl.InternalAPI.Edition;
    using NDepend.Core.CodeQueryImpl.InternalAPI.ExecutionResult;

    /// <summary>Which code base a query compiles on: the newer one, or both when a baseline is loaded.</summary>
    public enum QueryCompileOn
    {
        NewerCodeBase,
        CompareContext,
    }

    public sealed class QueryCompilerOnOlderNewer
    {
        readonly IQueryEditionContext m_Context;

        public QueryCompilerOnOlderNewer(IQueryEditionContext context)
        {
            m_Context = context;
        }

        public QueryCompileOn GetCompileOn() => m_Context.QueryCompilationContext.CompareContext != null ? QueryCompileOn.CompareContext : QueryCompileOn.NewerCodeBase;

        internal IQueryCompiled Compile(string queryString, QueryCompileOn compileOn)
        {
            var context = m_Context.QueryCompilationContext;
            return CQLinqCompiler.Compile(queryString, context.CodeBase, compileOn == QueryCompileOn.CompareContext ? context.CompareContext : null);
        }
    }

    public sealed class QueryCompilerAsyncInputs
    {
        public QueryCompilerAsyncInputs(string queryString, IQueryCompilationContext context, QueryCompileOn compileOn, Action<IQueryCompiled> onCompiled)
        {
            QueryString = queryString;
            Context = context;
            CompileOn = compileOn;
            OnCompiled = onCompiled;
        }

        public string QueryString { get; }
        public IQueryCompilationContext Context { get; }
        public QueryCompileOn CompileOn { get; }
        public Action<IQueryCompiled> OnCompiled { get; }
    }

    /// <summary>Background work where a newer request, or a cancel, drops the result of the older one.</summary>
    public abstract class AsyncWorker
    {
        int m_Generation;

        public void CancelWorkAsync() => Interlocked.Increment(ref m_Generation);

        protected bool IsCurrent(int generation) => generation == Volatile.Read(ref m_Generation);
        protected int NewGeneration() => Interlocked.Increment(ref m_Generation);
    }

    public sealed class QueryCompilerAsync : AsyncWorker
    {
        readonly QueryCompilerOnOlderNewer m_Compiler;

        public QueryCompilerAsync(QueryCompilerOnOlderNewer compiler)
        {
            m_Compiler = compiler;
        }

        public void BeginWork(QueryCompilerAsyncInputs inputs)
        {
            int generation = NewGeneration();
            Task.Run(() =>
            {
                var compiled = m_Compiler.Compile(inputs.QueryString, inputs.CompileOn);
                if (IsCurrent(generation)) inputs.OnCompiled(compiled);
            });
        }
    }

    public sealed class QueryRunnerAsyncInput<T>
    {
        public QueryRunnerAsyncInput(IQueryCompiledSuccess queryCompiled, bool appStatusWasSessionOpening, QueryExecutionContext executionContext, T target)
        {
            QueryCompiled = queryCompiled;
            AppStatusWasSessionOpening = appStatusWasSessionOpening;
            ExecutionContext = executionContext;
            Target = target;
        }

        public IQueryCompiledSuccess QueryCompiled { get; }
        public bool AppStatusWasSessionOpening { get; }
        public QueryExecutionContext ExecutionContext { get; }
        public T Target { get; }
    }

    /// <summary>
    /// Runs a compiled query in the background and hands the outcome to the target's
    /// DoUpdateQueryExecutionResult(IQueryExecutionSuccessResultInternal, bool) or
    /// DoUpdateQueryExecutionErrorStatus(IQueryExecutionResult, string).
    /// </summary>
    public sealed class QueryRunnerAsync : AsyncWorker
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public void BeginWork<T>(QueryRunnerAsyncInput<T> input)
        {
            int generation = NewGeneration();
            Task.Run(() =>
            {
                var result = CQLinqRunner.Execute(input.QueryCompiled, input.ExecutionContext);
                if (!IsCurrent(generation)) return;
                if (result.Status == QueryExecutionStatus.Success)
                {
                    typeof(T).GetMethod("DoUpdateQueryExecutionResult", Flags).Invoke(input.Target, new object[] { result.SuccessResult, input.AppStatusWasSessionOpening });
                }
                else
                {
                    typeof(T).GetMethod("DoUpdateQueryExecutionErrorStatus", Flags).Invoke(input.Target, new object[] { result, result.OriginalQueryString });
                }
            });
        }
    }

    public sealed class QueryEditContext
    {
        public QueryEditContext(Kernel kernel, IQueryEditionContext context)
        {
        }

        public QueryRunnerAsync QueryRunnerAsync { get; } = new QueryRunnerAsync();
    }
}

namespace NDepend.Core.CodeQueryImpl.TopLevelImpl
{
    using NDepend.Core.CodeQueryImpl.InternalAPI;

    sealed class CompletionItem : ICompletionItem
    {
        internal CompletionItem(string text, KindOfCompletionItem kind)
        {
            Text = text;
            Kind = kind;
        }

        public string Text { get; }
        public string DocumentationXml => null;
        public KindOfCompletionItem Kind { get; }
        public NDepend.Helpers.IReadOnlyList<ICompletionItem> Overloads => new ReadOnlyWrappedList<ICompletionItem>(new ICompletionItem[0]);
    }

    /// <summary>Completion: the symbols Roslyn finds at the caret in the query's script (members after a dot, otherwise the CQLinq domain names and locals).</summary>
    public sealed class QueryManagerImpl
    {
        static readonly string[] s_Keywords = { "from", "where", "select", "let", "orderby", "descending", "group", "by", "into", "join", "on", "equals", "new", "warnif", "failif", "count", "value" };

        public NDepend.Helpers.IReadOnlyList<ICompletionItem> GenerateCompletionItems(string queryString, int caret) => Complete(queryString, caret);

        internal static NDepend.Helpers.IReadOnlyList<ICompletionItem> Complete(string queryString, int caret)
        {
            queryString = queryString ?? "";
            caret = Math.Max(0, Math.Min(caret, queryString.Length));
            int start = caret;
            while (start > 0 && (char.IsLetterOrDigit(queryString[start - 1]) || queryString[start - 1] == '_')) start--;
            var prefix = queryString.Substring(start, caret - start);
            var text = new CQLinqQueryText(queryString);
            int position = text.ToScriptPosition(start);

            var script = Microsoft.CodeAnalysis.CSharp.Scripting.CSharpScript.Create<object>(text.Script, CQLinqCompiler.Options, typeof(CQLinqContext));
            var compilation = script.GetCompilation();
            var tree = compilation.SyntaxTrees.First();
            var model = compilation.GetSemanticModel(tree);
            var token = tree.GetRoot().FindToken(Math.Max(0, position - 1));
            // Nothing is offered inside a string literal: its text is not code.
            if (token.IsKind(SyntaxKind.StringLiteralToken) && token.Span.Contains(position - 1))
                return new ReadOnlyWrappedList<ICompletionItem>(new ICompletionItem[0]);
            IEnumerable<ISymbol> symbols;
            bool afterDot = start > 0 && queryString[start - 1] == '.';
            if (afterDot && token.Parent is MemberAccessExpressionSyntax access)
            {
                var type = model.GetTypeInfo(access.Expression).Type;
                symbols = type == null ? Enumerable.Empty<ISymbol>() : model.LookupSymbols(position, type, includeReducedExtensionMethods: true);
                if (type != null && type.TypeKind == TypeKind.Interface)
                {
                    symbols = symbols.Concat(type.AllInterfaces.SelectMany(i => model.LookupSymbols(position, i, includeReducedExtensionMethods: true)));
                }
            }
            else
            {
                symbols = model.LookupSymbols(position).Where(s => s.Kind == SymbolKind.Property || s.Kind == SymbolKind.Field || s.Kind == SymbolKind.Local || s.Kind == SymbolKind.RangeVariable);
            }
            var items = symbols
                .Where(s => s.CanBeReferencedByName && s.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && s.DeclaredAccessibility != Accessibility.Private)
                .GroupBy(s => s.Name)
                .Select(g => (ICompletionItem)new CompletionItem(g.Key, KindOf(g.First())))
                .Concat(afterDot ? Enumerable.Empty<ICompletionItem>() : s_Keywords.Where(k => k.StartsWith(prefix, StringComparison.Ordinal)).Select(k => (ICompletionItem)new CompletionItem(k, KindOfCompletionItem.Keyword)))
                .OrderBy(i => i.Text, StringComparer.OrdinalIgnoreCase)
                .ToList();
            return new ReadOnlyWrappedList<ICompletionItem>(items);
        }

        static KindOfCompletionItem KindOf(ISymbol symbol)
        {
            switch (symbol)
            {
                case IMethodSymbol method: return method.Parameters.Length == 0 ? KindOfCompletionItem.MethodWithoutParameter : KindOfCompletionItem.MethodWithParameter;
                case IPropertySymbol _:
                case IFieldSymbol _: return symbol.ContainingType?.Name == nameof(CQLinqContext) ? KindOfCompletionItem.DomainField : KindOfCompletionItem.Property;
                default: return KindOfCompletionItem.Variable;
            }
        }
    }
}
