using NDepend.CodeModel;
using NDepend.Helpers;
using NDepend.Issue;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This namespace defines types dedicated to querying code.
/// </summary>
namespace NDepend.CodeQuery {

    /// <summary>
    /// Extension methods methods to work with code query structures. 
    /// Even if those methods are defined over interfaces, there's only one implementation that is internal to the NDepend API.
    /// </summary>
    public static class ExtensionMethodsQuery {

        /// <summary>
        /// Null as declared and assigned outside this file. Every public method calls
        /// EnsureAPIInitialized before dereferencing this field, and it relies on the field being
        /// set by then. Moving a use above that call risks a NullReferenceException.
        /// </summary>
        internal static IExtensionMethodsQuery s_ExtensionMethodsDelegatedImpl = null;
        /// <summary>
        /// This is a separate field from s_ExtensionMethodsDelegatedImpl. GetCQLinqExecutionTimeOut
        /// reads only this one, so both must be assigned for the whole API to work.
        /// </summary>
        internal static IQueryOptionsReader s_OptionsReaderImpl = null;

        /// <summary>
        /// Compiles a code query.
        /// <para>Throws an <see cref="ArgumentException"/> if the query fails to compile.</para>
        /// </summary>
        public static IQueryCompiled Compile(this string queryString, ICodeBase codeBase) {
            // This must stay the first statement. The delegated implementation below is reached
            // through a static field that is null until initialization has taken place.
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            return s_ExtensionMethodsDelegatedImpl.Compile(queryString, codeBase);
        }

        /// <summary>
        /// Compiles a code query.
        /// <para>Throws an <see cref="ArgumentException"/> if the query fails to compile.</para>
        /// </summary>
        public static IQueryCompiled Compile(this string queryString, ICompareContext compareContext) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            return s_ExtensionMethodsDelegatedImpl.Compile(queryString, compareContext);
        }

        /// <summary>
        /// Efficient compilation of many code queries at once. 
        /// Several links between the compiled code queries are retained, if applying these queries, then a better incremental analysis is performed, 
        /// when this analysis in computed at the end of <see cref="ICQLinqCodeAnalysis.Run()"/>.
        /// <para>Throws an <see cref="ArgumentException"/> if some queries fail to compile.</para>
        /// </summary>
        public static NDepend.Helpers.IReadOnlyList<IQueryCompiled> CompileMany(this IEnumerable<string> queryStrings, ICodeBase codeBase) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            return s_ExtensionMethodsDelegatedImpl.CompileMany(queryStrings, codeBase);
        }

        /// <summary>
        /// Efficient compilation of many code queries at once. 
        /// Several links between the compiled code queries are retained, if applying these queries, then a better incremental analysis is performed, 
        /// when this analysis in computed at the end of <see cref="ICQLinqCodeAnalysis.Run()"/>.
        /// <para>Throws an <see cref="ArgumentException"/> if some queries fail to compile.</para>
        /// </summary>
        public static NDepend.Helpers.IReadOnlyList<IQueryCompiled> CompileMany(this IEnumerable<string> queryStrings, ICompareContext compareContext) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            return s_ExtensionMethodsDelegatedImpl.CompileMany(queryStrings, compareContext);
        }

        /// <summary>
        /// Efficient compilation of many code queries at once. 
        /// Several links between the compiled code queries are retained, if applying these queries, then a better incremental analysis is performed, 
        /// when this analysis in computed at the end of <see cref="ICQLinqCodeAnalysis.Run()"/>.
        /// <para>Throws an <see cref="ArgumentException"/> if some queries fail to compile.</para>
        /// </summary>
        public static IDictionary<IQuery, IQueryCompiled> CompileMany(this IEnumerable<IQuery> queries, ICodeBase codeBase) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            // Routes through the string overload of CompileMany, so duplicate query code across
            // several IQuery objects is compiled once. The dictionary is keyed by IQuery with
            // default equality.
            var dicQueryToQueryCompiled =
                CompileManyIQueries<IQueryCompiled>(queries,
                    (string[] queriesStringDistinct) => CompileMany(queriesStringDistinct, codeBase),
                    (q) => q.OriginalQueryString);
            return dicQueryToQueryCompiled;
        }

        /// <summary>
        /// Efficient compilation of many queries (rules, constraints, code queries) at once. 
        /// Several links between the compiled queries are retained, if applying these queries, then a better incremental analysis is performed, 
        /// when this analysis in computed at the end of <see cref="ICQLinqCodeAnalysis.Run()"/>.
        /// <para>Throws an <see cref="ArgumentException"/> if some queries fail to compile.</para>
        /// </summary>
        public static IDictionary<IQuery, IQueryCompiled> CompileMany(this IEnumerable<IQuery> queries, ICompareContext compareContext) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            var dicQueryToQueryCompiled = 
                CompileManyIQueries<IQueryCompiled>(queries, 
                    (string[] queriesStringDistinct) => CompileMany(queriesStringDistinct, compareContext),
                    (q) => q.OriginalQueryString);
            return dicQueryToQueryCompiled;
        }

        /// <summary>
        /// Compiles each distinct query string only once and then maps every IQuery back to its
        /// compiled result. For example, three queries where two share the same code but have
        /// different names lead to two strings being compiled and a dictionary of three entries,
        /// with two entries pointing to the same compiled object. The grouping key is
        /// IQuery.QueryString, but results are matched back through queryStringProc, which callers
        /// set to OriginalQueryString. The mapping therefore relies on those two strings being
        /// equal for the same query.
        /// </summary>
        static IDictionary<IQuery, T> CompileManyIQueries<T>(IEnumerable<IQuery> queries, Func<string[], NDepend.Helpers.IReadOnlyList<T>> compileProc, Func<T, string> queryStringProc) {
            var queryStringToQueries = queries.ToLookup(q => q.QueryString);
            // Groups come out in the order their key first appeared in the input, so the distinct
            // array keeps the callers' order. An empty input still calls compileProc, passing it
            // an empty array.
            var queriesStringDistinct = queryStringToQueries.Select((group) => group.First().QueryString).ToArray();
            // This is the only call that compiles in this path. Passing the whole distinct array
            // in one batch, instead of compiling query by query, keeps the links between compiled
            // queries that the batch overloads retain.
            var queriesCompiled = compileProc(queriesStringDistinct);
            var resultDic = new Dictionary<IQuery, T>();
            foreach (var queryCompiled in queriesCompiled) {
                var queryString = queryStringProc(queryCompiled);
                // The lookup indexer returns an empty sequence for a missing key. So if a compiled
                // query's string does not match any grouping key, its queries silently get no
                // entry in the result, and no exception is thrown.
                var matchingQueries = queryStringToQueries[queryString];
                // The same IQuery instance passed twice appears twice in its group. Without the
                // guard below, the second Add would throw ArgumentException, because
                // Dictionary.Add rejects duplicate keys. If two compiled results carry the same
                // string, the first one wins.
                foreach (var matchingQuery in matchingQueries) {
                    // Queries might have the same query code, different only through different names
                    if (!resultDic.ContainsKey(matchingQuery))
                        resultDic.Add(matchingQuery, queryCompiled);
                }
            }
            return resultDic;
        }

        /// <summary>
        /// Efficient compilation of many code queries at once, resolution of code elements is not performed.
        /// Several links between the compiled code queries are retained, if applying these queries, then a better incremental analysis is performed, 
        /// when this analysis in computed at the end of <see cref="ICQLinqCodeAnalysis.Run()"/>.
        /// Allow to invoke <see cref="IQueryCompiledSuccess.GetAssigneeCodeElementsNeeded()"/> that is impossible if query is compiled with Compile() methods that resolves code elements.
        /// </summary>
        public static IQueryCompiledUnresolved CompileNoResolve(this string queryString) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            return s_ExtensionMethodsDelegatedImpl.CompileNoResolve(queryString);
        }

        /// <summary>
        /// Efficient compilation of many code queries at once, resolution of code elements is not performed.
        /// Several links between the compiled code queries are retained, if applying these queries, then a better incremental analysis is performed, 
        /// when this analysis in computed at the end of <see cref="ICQLinqCodeAnalysis.Run()"/>.
        /// Allow to invoke <see cref="IQueryCompiledSuccess.GetAssigneeCodeElementsNeeded()"/> that is impossible if query is compiled with Compile() methods that resolves code elements.
        /// </summary>
        public static NDepend.Helpers.IReadOnlyList<IQueryCompiledUnresolved> CompileManyNoResolve(this IEnumerable<string> queryStrings) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            return s_ExtensionMethodsDelegatedImpl.CompileManyNoResolve(queryStrings);
        }

        /// <summary>
        /// Efficient compilation of many code queries at once, resolution of code elements is not performed.
        /// Several links between the compiled code queries are retained, if applying these queries, then a better incremental analysis is performed, 
        /// when this analysis in computed at the end of <see cref="ICQLinqCodeAnalysis.Run()"/>.
        /// Allow to invoke <see cref="IQueryCompiledSuccess.GetAssigneeCodeElementsNeeded()"/> that is impossible if query is compiled with Compile() methods that resolves code elements.
        /// </summary>
        public static IDictionary<IQuery, IQueryCompiledUnresolved> CompileManyNoResolve(this IEnumerable<IQuery> queries) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            // This takes the same deduplication path as the resolving overloads. Here the batch
            // compiler is CompileManyNoResolve, so no code base is needed yet.
            var dicQueryToQueryCompiled =
                CompileManyIQueries<IQueryCompiledUnresolved>(queries,
                    (string[] queriesStringDistinct) => CompileManyNoResolve(queriesStringDistinct),
                    (q) => q.OriginalQueryString);
            return dicQueryToQueryCompiled;
        }

        /// <summary>
        /// Efficiently resolve code elements used in a query previously compiled with <see cref="CompileManyNoResolve(IEnumerable{string})"/> methods.
        /// </summary>
        public static NDepend.Helpers.IReadOnlyList<IQueryCompiled> ResolveMany(this IEnumerable<IQueryCompiledUnresolved> queriesCompiledUnresolved, ICodeBase codeBase) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            // Resolves one query at a time, in input order, so position i of the result matches
            // element i of the input. The input is enumerated once. If any Resolve throws, the
            // exception propagates and no partial list is returned.
            var queriesCompiled = new List<IQueryCompiled>();
            foreach (var q in queriesCompiledUnresolved) {
                var queryCompiled = q.Resolve(codeBase);
                queriesCompiled.Add(queryCompiled);
            }
            // This is wrapped read-only, so callers cannot add to or reorder the resolved list.
            return queriesCompiled.ToReadOnlyWrappedList();
        }


        /// <summary>
        /// Efficiently resolve code elements, items, used in a query previously compiled with <see cref="CompileManyNoResolve(IEnumerable{string})"/> methods.
        /// </summary>
        public static NDepend.Helpers.IReadOnlyList<IQueryCompiled> ResolveMany(this IEnumerable<IQueryCompiledUnresolved> queriesCompiledUnresolved, ICompareContext compareContext) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            // This is the same one-by-one resolution as the code-base overload, but against the
            // compare context. Result order follows input order.
            var queriesCompiled = new List<IQueryCompiled>();
            foreach (var q in queriesCompiledUnresolved) {
                var queryCompiled = q.Resolve(compareContext);
                queriesCompiled.Add(queryCompiled);
            }
            return queriesCompiled.ToReadOnlyWrappedList();
        }

        /// <summary>
        /// Executes a code query on the default code base on which it was compiled.
        /// <para>Throws an <see cref="InvalidOperationException"/> is the code query is a rule that doesn't empty the specified code query execution context.</para>
        ///<para>When executing a rule, a default <see cref="QueryExecutionContext.RuleCategory"/> is issued.</para>
        /// </summary>
        public static IQueryExecutionResult Execute(this IQueryCompiledSuccess queryCompiledSuccess) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            // The Execute overloads differ only in which properties they set on a fresh context
            // built from CodeBaseOnWhichToExecute. Properties they do not set keep the
            // QueryExecutionContext defaults. All of them end in the single Execute of the
            // delegated implementation.
            return s_ExtensionMethodsDelegatedImpl.Execute(queryCompiledSuccess, new QueryExecutionContext(queryCompiledSuccess.CodeBaseOnWhichToExecute));
        }

        /// <summary>
        /// Executes a code query on the default code base on which it was compiled.
        /// <para>Throws an <see cref="InvalidOperationException"/> is the code query is a rule that doesn't empty the specified code query execution context.</para>
        ///<para>When executing a rule, a default <see cref="QueryExecutionContext.RuleCategory"/> is issued.</para>
        /// </summary>
        public static IQueryExecutionResult Execute(this IQueryCompiledSuccess queryCompiledSuccess, ICodeBaseView justMyCode) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            // Only JustMyCode is set here. The time-out keeps the context's default value.
            var queryExecutionContext = new QueryExecutionContext(queryCompiledSuccess.CodeBaseOnWhichToExecute) { JustMyCode = justMyCode };
            return s_ExtensionMethodsDelegatedImpl.Execute(queryCompiledSuccess, queryExecutionContext);
        }

        /// <summary>
        /// Executes a code query on the default code base on which it was compiled.
        /// <para>Throws an <see cref="ArgumentException"/> if cqlinqQueryExecTimeOut is negative or if the query did not project C# or JSON compatible objects.</para>
        /// <para>Throws an <see cref="InvalidOperationException"/> is the code query is a rule that doesn't empty the specified code query execution context.</para>
        ///<para>When executing a rule, a default <see cref="QueryExecutionContext.RuleCategory"/> is issued.</para>
        /// </summary>
        public static IQueryExecutionResult Execute(this IQueryCompiledSuccess queryCompiledSuccess, TimeSpan cqlinqQueryExecTimeOut) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            // This method does not check the time-out value itself. It is passed through unchanged
            // on the context for the implementation to handle.
            var queryExecutionContext = new QueryExecutionContext(queryCompiledSuccess.CodeBaseOnWhichToExecute) { CQLinqQueryExecTimeOut = cqlinqQueryExecTimeOut };
            return s_ExtensionMethodsDelegatedImpl.Execute(queryCompiledSuccess, queryExecutionContext);
        }

        /// <summary>
        /// Executes a code query on the default code base on which it was compiled.
        /// <para>Throws an <see cref="ArgumentException"/> if cqlinqQueryExecTimeOut is negative or if the query did not project C# or JSON compatible objects.</para>
        /// <para>Throws an <see cref="InvalidOperationException"/> is the code query is a rule that doesn't empty the specified code query execution context.</para>
        ///<para>When executing a rule, a default <see cref="QueryExecutionContext.RuleCategory"/> is issued.</para>
        /// </summary>
        public static IQueryExecutionResult Execute(this IQueryCompiledSuccess queryCompiledSuccess, ICodeBaseView justMyCode, TimeSpan cqlinqQueryExecTimeOut) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            var queryExecutionContext =
                   new QueryExecutionContext(queryCompiledSuccess.CodeBaseOnWhichToExecute) { JustMyCode = justMyCode, CQLinqQueryExecTimeOut = cqlinqQueryExecTimeOut };
            return s_ExtensionMethodsDelegatedImpl.Execute(queryCompiledSuccess, queryExecutionContext);
        }

        /// <summary>
        /// Executes a code query on a given code base.
        /// <para>Throws an <see cref="ArgumentException"/> if the specified query code base is a <see cref="ICodeBaseDiff"/> object, and the query to execute is a rule.</para>
        ///<para>When executing a rule, the <see cref="QueryExecutionContext.RuleCategory"/> used is <see cref="RuleCategory.Rule"/>.</para>
        /// </summary>
        public static IQueryExecutionResult Execute(this IQueryCompiledSuccess queryCompiledSuccess, QueryExecutionContext queryExecutionContext) {
            // The caller's context is passed as is. Unlike the other overloads, no properties are
            // overwritten here.
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            return s_ExtensionMethodsDelegatedImpl.Execute(queryCompiledSuccess, queryExecutionContext);
        }

        /// <summary>
        /// Converts a code query compiled with an expression, a rule or a constraint. To the equivalent CQLinq code query.
        /// </summary>
        public static string ConvertToCQLinq(this IQueryCompiledSuccess queryCompiledSuccess) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            return s_ExtensionMethodsDelegatedImpl.ConvertToCQLinq(queryCompiledSuccess);
        }

        /// <summary>
        /// Returns the <see cref="KindOfCodeQuerySyntax"/> of the code query, without compiling the code query.
        /// If the query is badly formed or empty then <see cref="KindOfCodeQuerySyntax.NoSyntax"/> is returned.
        /// </summary>
        public static KindOfCodeQuerySyntax GetKindOfCodeQuerySyntax(this string queryString) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            return s_ExtensionMethodsDelegatedImpl.GetKindOfCodeQuerySyntax(queryString);
        }

        /// <summary>
        /// Returns the subset of code described by the <see cref="IGroupOfGroups"/>. The subset is the union of all groups of groups assigned codebase.
        /// Returns an empty code base if all items of <see cref="IGroupOfGroups.GroupOfGroupsAssignedCodeBases"/> are empty.
        /// </summary>
        public static ICodeBaseView ComputeJustMyCode(this IGroupOfGroups groupOfGroups, ICodeBase codeBase) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            return s_ExtensionMethodsDelegatedImpl.ComputeJustMyCode(groupOfGroups, codeBase);
        }

        /// <summary>
        /// Returns true if queryString contains a <see cref="IQuery.QueryName"/>, false otherwise.
        /// </summary>
        public static bool TryGetQueryName(this string queryString, out string queryName) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            return s_ExtensionMethodsDelegatedImpl.TryGetQueryName(queryString, out queryName);
        }

        /// <summary>
        /// Returns true if queryString contains a <see cref="IQuery.QueryDescription"/>, false otherwise.
        /// </summary>
        public static bool TryGetQueryDescription(this string queryString, StringFormattingKind stringFormattingKind, out string queryDescription) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            return s_ExtensionMethodsDelegatedImpl.TryGetQueryDescription(queryString, stringFormattingKind, out queryDescription);
        }

        /// <summary>
        /// Returns true if ruleString contains a <see cref="IRule.HowToFix"/>, false otherwise.
        /// </summary>
        public static bool TryGetRuleHowToFix(this string ruleString, StringFormattingKind stringFormattingKind, out string ruleHowToFix) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            return s_ExtensionMethodsDelegatedImpl.TryGetRuleHowToFix(ruleString, stringFormattingKind, out ruleHowToFix);
        }

        /// <summary>
        /// Returns true if <see cref="IQuery.IsActive"/> is true, and all applying <see cref="IGroup.IsActive"/> are true. 
        /// </summary>
        public static bool IsActiveAndAllParentGroupActive(this IQuery query) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            return s_ExtensionMethodsDelegatedImpl.IsActiveAndAllParentGroupActive(query);
        }

        /// <summary>
        /// Returns true if <see cref="IQuery.IsActive"/> is true, and all applying <see cref="IGroup.IsActive"/> are true. 
        /// </summary>
        public static bool IsActiveAndAllParentGroupActive(this IGroup group) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            return s_ExtensionMethodsDelegatedImpl.IsActiveAndAllParentGroupActive(group);
        }

        /// <summary>
        /// Returns the value of CQLinq.QueryExecution.TimeOut.
        /// </summary>
        public static TimeSpan GetCQLinqExecutionTimeOut() {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            // Reads the configured time-out through the options reader rather than the delegated
            // query implementation.
            return s_OptionsReaderImpl.GetCQLinqExecutionTimeOut();
        }

        /// <summary>
        /// Not supported yet, always returns null.
        /// </summary>
        public static NDepend.Helpers.IReadOnlyList<ICompletionItem> GenerateCompletionItems(this string queryString, int carretLocation) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            // Initialization still runs, but the result is always null, whatever the query string
            // or caret position. Callers must handle a null list.
            return null;
        }

        /// <summary>
        /// If the specified query is a rule return it, otherwise returns null.
        /// </summary>
        public static IRule GetRule(this IQuery query) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            return s_ExtensionMethodsDelegatedImpl.GetRule(query);
        }

        /// <summary>
        /// If the specified rule has issues, gets the issues and places them in <see cref="IRuleIssues"/> object.
        /// By default (see overloaded method to set otherwise) the resulting <see cref="IRuleIssues.Issues"/> doesn't retain issue references from this analysis 
        /// with the previous analysis.
        /// A better incremental analysis is performed when this analysis in computed at the end of <see cref="ICQLinqCodeAnalysis.Run()"/>.
        /// To retain issue references with previous analysis, use the overloaded methods with an argument of type 
        /// <see cref="NDepend.Issue.IssueReferenceRecord.Yes"/> or 
        /// <see cref="NDepend.Issue.IssueReferenceRecord.OnRule"/>.
        /// </summary>
        public static IRuleIssues GetIssues(this IRule rule, IQueryExecutionSuccessResult queryExecutionSuccessResult) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            // The default is IssueReferenceRecord.No, so issues from this analysis are not linked
            // to the previous analysis unless the overload below is used.
            return GetIssues(rule, queryExecutionSuccessResult, IssueReferenceRecord.No);
        }

        /// <summary>
        /// If the specified rule has issues, gets the issues and places them in <see cref="IRuleIssues"/> object.
        /// A better incremental analysis is performed, when this analysis in computed at the end of <see cref="ICQLinqCodeAnalysis.Run()"/>.
        /// </summary>
        public static IRuleIssues GetIssues(this IRule rule, IQueryExecutionSuccessResult queryExecutionSuccessResult, IssueReferenceRecord issueReferenceRecord) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            // Forwards the caller's IssueReferenceRecord choice unchanged.
            return s_ExtensionMethodsDelegatedImpl.GetIssues(rule, queryExecutionSuccessResult, issueReferenceRecord);
        }

        /// <summary>
        /// Gets a quality gate if the code query execution result contains one. Returns null otherwise.
        /// </summary>
        public static IQualityGate GetQualityGate(this IQueryExecutionSuccessResult queryExecutionSuccessResult) {
            NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
            return s_ExtensionMethodsDelegatedImpl.GetQualityGate(queryExecutionSuccessResult);
        }

        /// <summary>
        /// This is the contract every public wrapper above forwards to. Most wrappers add only the
        /// initialization call. The IQuery batch overloads add deduplication, the ResolveMany
        /// overloads add looping, and the Execute overloads add context construction. A new public
        /// operation needs a matching member here.
        /// </summary>
        internal interface IExtensionMethodsQuery {
            IQueryCompiled Compile(string queryString, ICodeBase codeBase);
            IQueryCompiled Compile(string queryString, ICompareContext compareContext);
            NDepend.Helpers.IReadOnlyList<IQueryCompiled> CompileMany(IEnumerable<string> queryStrings, ICodeBase codeBase);
            NDepend.Helpers.IReadOnlyList<IQueryCompiled> CompileMany(IEnumerable<string> queryStrings, ICompareContext compareContext);
            IQueryCompiledUnresolved CompileNoResolve(string queryString);
            NDepend.Helpers.IReadOnlyList<IQueryCompiledUnresolved> CompileManyNoResolve(IEnumerable<string> queryStrings);
            /// <summary>
            /// One Execute member serves all five public Execute overloads, because they differ
            /// only in the context they build.
            /// </summary>
            IQueryExecutionResult Execute(IQueryCompiledSuccess queryCompiledSuccess, QueryExecutionContext queryExecutionContext);
            string ConvertToCQLinq(IQueryCompiledSuccess queryCompiledSuccess);
            KindOfCodeQuerySyntax GetKindOfCodeQuerySyntax(string queryString);
            ICodeBaseView ComputeJustMyCode(IGroupOfGroups groupOfGroups, ICodeBase codeBase);
            bool TryGetQueryName(string queryString, out string queryName);
            bool TryGetQueryDescription(string queryString, StringFormattingKind stringFormattingKind, out string queryName);
            bool TryGetRuleHowToFix(string ruleString, StringFormattingKind stringFormattingKind, out string ruleHowToFix);
            bool IsActiveAndAllParentGroupActive(IQuery query);
            bool IsActiveAndAllParentGroupActive(IGroup group);
            IRule GetRule(IQuery query);
            IRuleIssues GetIssues(IRule rule, IQueryExecutionSuccessResult queryExecutionSuccessResult, IssueReferenceRecord issueReferenceRecord);
            IQualityGate GetQualityGate(IQueryExecutionSuccessResult queryExecutionSuccessResult);
        }

        /// <summary>
        /// Defines an object for reading related NDepend.Analysis.Options. See members NDepend.Analysis.Options.
        /// </summary>
        public interface IQueryOptionsReader {
            /// <summary>
            /// The only member. It backs GetCQLinqExecutionTimeOut.
            /// </summary>
            TimeSpan GetCQLinqExecutionTimeOut();
        }
    }
}
