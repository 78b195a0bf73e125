/*
 * Compiles and runs code query text typed by a user, then turns the outcome into a CCQueryResult
 * that goes to a callback supplied by the caller. ExecuteQuery cancels any earlier work and saves
 * the query, scope, paging, sort, grouping and callback in fields. Later stages read those fields,
 * so only the latest request's settings apply. A compiled query either goes back as syntax errors
 * or goes to the query runner with this instance as its target. The internal DoUpdate methods take
 * the execution outcome: errors go to the callback, and a success builds the row grid, summary,
 * parent map and top-five statistics, or writes an export document when the export flag is set.
 */
using NDepend.CodeModel;
using NDepend.CodeQuery;
using NDepend.Core.APIAugmented;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.CodeQueryImpl.InternalAPI;
using NDepend.Core.CodeQueryImpl.InternalAPI.Compilation;
using NDepend.Core.CodeQueryImpl.InternalAPI.Completion;
using NDepend.Core.CodeQueryImpl.InternalAPI.Edition;
using NDepend.Core.CodeQueryImpl.InternalAPI.ExecutionResult;
using NDepend.Core.CodeQueryImpl.SharedImpl.Edition;
using NDepend.Core.CodeQueryImpl.TopLevelImpl;
using NDepend.Data.Providers;
using NDepend.Helpers;
using NDepend.Issue;
using NDepend.Product.BackgroundWork;
using NDepend.TechnicalDebt;
using NDepend.UI.Base;
using NDepend.UI.Base.KernelInterface;
using NDepend.UI.Base.Latch;
using NDepend.UI.Panels.QueryEdit.Controls;
using NDepend.UI.Shared.QueryResult;
using NDepend.UI.Shared.QueryResult.Export;
using NDepend.UI.Shared.QueryResult.Logical;
using NDepend.UI.Top.KernelImpl;
using QueryAPI;
using GalveNo.API;
using GalveNo.API.CodeModel;
using GalveNo.API.Issue;
using GalveNo.API.Query;
using XDepend.Common.Helpers;
using XDepend.Common.Service;
using XDepend.Core.APIAugmented.CAQLExecution;
using XDepend.Core.CAQL.API;
using XDepend.Core.CAQL.Compilation;
using XDepend.Core.ExtensionMethods;
using XDepend.Core.ServiceInterface;
using XDepend.QueryAPI.Client;
using XDependServer.Source.Kernel.Engine;
using ICodeElement = NDepend.CodeModel.ICodeElement;

namespace NDepend.Proxy.CodeQuery
{
    /// <summary>
    /// Holds the state of one query session. Every request overwrites the shared fields below, and
    /// every result or error is reported through m_currentAction.
    /// </summary>
    class QueryExecutor
    {
        /// <summary>
        /// Supplies query execution contexts for compiled queries, and the session and app state
        /// that exports need.
        /// </summary>
        NDepend.UI.Top.KernelImpl.Kernel m_Kernel;
        /// <summary>
        /// Root of the compilation chain built in the constructor. The compiler wrappers and the
        /// edit context are all built on it, and it provides the compilation context checked before
        /// each compile.
        /// </summary>
        readonly IQueryEditionContext m_QueryEditionContext;
        readonly QueryEditContext m_QueryEditContext;
        readonly ICodeCompletioner m_CodeCompletioner;
        /// <summary>
        /// Passed both to the async compiler and, through GetCompileOn, to each compilation
        /// request.
        /// </summary>
        readonly QueryCompilerOnOlderNewer m_QueryCompilerOnOlderNewer;
        readonly QueryCompilerAsync m_QueryCompilerAsync;
        IQueryExecutionNotifications m_QueryExecutionNotifications;
        /// <summary>
        /// Source of completion items for GenerateCompletionItems.
        /// </summary>
        NDepend.Core.CodeQueryImpl.TopLevelImpl.QueryManagerImpl m_QueryManagerImpl;
        /// <summary>
        /// Target format for the pending export. ExportQuery sets it and
        /// DoUpdateQueryExecutionResult reads it.
        /// </summary>
        GalveNo.API.ExportToWhat m_ExportToWhat;
        public bool IsFree = false;
        /// <summary>
        /// Callback of the most recent request. Syntax errors, execution errors and grid results
        /// all arrive here, but a successful export does not.
        /// </summary>
        private Action<CCQueryResult> m_currentAction;
        /// <summary>
        /// Page number, sort column, page size and direction of the latest request. UpdateDataGrid
        /// reads them to page and sort the rows.
        /// </summary>
        private int m_currentPage;
        private int m_pagesize;
        private int m_sorted;
        private bool m_ascending;
        /// <summary>
        /// When true, the next successful execution writes a document instead of building the grid.
        /// It is cleared on syntax errors, on execution errors and when the export starts.
        /// </summary>
        private bool m_isExport = false;
        /// <summary>
        /// Copied into CCQueryResult.Query so the caller can tell which text produced the rows.
        /// </summary>
        private string m_currentQuery = "";
        /// <summary>
        /// Passed to IsInScope in GetRowFromRecord; rows whose element is out of this scope are
        /// dropped.
        /// </summary>
        private string m_scope;
        /// <summary>
        /// Chooses which ancestor keys SortRows uses to break ties between rows with equal sort
        /// values.
        /// </summary>
        private GroupingMode m_groupingMode;

        /// <summary>
        /// The order matters here. The edition context must exist before the edit context and the
        /// older/newer compiler that wrap it, and the async compiler wraps the older/newer
        /// compiler. The completioner is taken from the finished edition context.
        /// </summary>
        public QueryExecutor(Kernel kernel)
        {
            m_Kernel = kernel;
            m_QueryEditionContext = new QueryEditionContext(kernel, null);
            m_QueryManagerImpl = new QueryManagerImpl();
            m_QueryEditContext = new QueryEditContext(kernel, m_QueryEditionContext);
            m_QueryCompilerOnOlderNewer = new QueryCompilerOnOlderNewer(m_QueryEditionContext);
            m_QueryCompilerAsync = new QueryCompilerAsync(m_QueryCompilerOnOlderNewer);
            m_CodeCompletioner = m_QueryEditionContext.CodeCompletioner;
        }


        /// <summary>
        /// Reads the compilation context from the edition context at the time of the call.
        /// ExecuteQuery tests its IsDefined before starting any compilation.
        /// </summary>
        private IQueryCompilationContext GetQueryCompilationContext()
        {
            IQueryCompilationContext queryCompilationContext = m_QueryEditionContext.QueryCompilationContext;
            return queryCompilationContext;
        }

        /// <summary>
        /// Returns only the display text of each completion at the caret. Method items get "()"
        /// appended, so a Method item "Count" becomes "Count()", while other kinds stay as they
        /// are.
        /// </summary>
        public List<string> GenerateCompletionItems(string text, int caret)
        {
            var completionItems = m_QueryManagerImpl.GenerateCompletionItems(text, caret);
            var completionNames = new List<string>();
            foreach (var item in completionItems)
            {
                completionNames.Add(item.Text + (item.Kind == KindOfCompletionItem.Method ? "()" : ""));
            }
            return completionNames;
        }

        /// <summary>
        /// Runs the query through the normal path, after setting the flag, with page -1 (mapped to
        /// 1), sort column 0, ascending and a page size of 100000. On success the export branch
        /// returns before paging, so these values never shape the document. The callback hears only
        /// about errors.
        /// </summary>
        public void ExportQuery(string query, GalveNo.API.ExportToWhat exportToWhat, string scope, GroupingMode groupingMode,Action<CCQueryResult> action)
        {
            m_isExport = true;
            m_ExportToWhat = exportToWhat;
            ExecuteQuery(query, scope, -1, 0, 100000,true, groupingMode, action);
        }

        /// <summary>
        /// Starts one query request. It cancels pending compile and run work, stores the request
        /// settings in the shared fields, then begins an async compilation whose callback hands the
        /// compiled query to UpdateQueryExecutionResult.
        /// </summary>
        public async void ExecuteQuery(string query, string scope, int page, int sorted, int pagesize, bool ascending, GroupingMode groupingMode, Action<CCQueryResult> action)
        {
            try
            {
                // A page of -1 is stored as page 1, so m_currentPage is at least 1 whenever the
                // caller passes -1 or a positive page.
                if (page == -1) page = 1;
                // Cancels any compilation or run still in progress before the shared fields
                // change; their callbacks would otherwise report under the new request's settings
                // and callback.
                m_QueryCompilerAsync.CancelWorkAsync();
                m_QueryEditContext.QueryRunnerAsync.CancelWorkAsync();
                m_currentPage = page;
                m_scope = scope;
                m_sorted = sorted;
                m_pagesize = pagesize;
                m_ascending = ascending;
                m_currentAction = action;
                m_currentQuery = query;
                m_groupingMode = groupingMode;
                var queryCompilationContext = GetQueryCompilationContext();


                // When the context is not defined, nothing is compiled and the callback is never
                // called for this request.
                if (queryCompilationContext.IsDefined)
                {

                    bool appStatusWasSessionOpeningWhenStartingCompilingQuery = m_QueryEditionContext.AppStatusIsSessionOpening;
                    m_QueryCompilerAsync.BeginWork
                        (
                        new QueryCompilerAsyncInputs
                            (
                            query,
                            queryCompilationContext,
                            m_QueryCompilerOnOlderNewer.GetCompileOn(),
                            queryCompiledResult =>
                            {
                                // Ignores a compilation result whose source text differs from this
                                // call's query, so output for an earlier text does not reach the
                                // grid.
                                if (queryCompiledResult.OriginalQueryString != query)
                                    return;

                                // An exception while handling the compiled result ends the
                                // callback quietly; m_currentAction is not invoked for it.
                                try
                                {
                                    this.UpdateQueryExecutionResult
                                    (
                                        queryCompiledResult,
                                        false,
                                        false
                                    );
                                }
                                catch (Exception)
                                {
                                    return;
                                }
                            }
                            )
                        );
                    
                }
            }
            catch (Exception)
            {
                // Failures while setting up the request are swallowed the same way, with no
                // callback.
                return ;
            }


        }

        /// <summary>
        /// Returns the zero-based line index of a character offset: null or empty text, or a
        /// negative offset, gives 0. For "from m\nwhere x" and offset 9 the prefix is "from m\nwh",
        /// which holds one '\n', so the result is 1. Offsets past the end are clamped to the text
        /// length.
        /// </summary>
        private int GetLineNumberFromOffset(string text, int offset)
        {
            if (string.IsNullOrEmpty(text) || offset < 0)
                return 0;


            // Normalize line endings to \n for counting
            var normalizedText = text.Replace("\r\n", "\n").Replace("\r", "\n");


            if (offset > normalizedText.Length)
                offset = normalizedText.Length;


            // Count the number of newline characters before the offset
            return normalizedText.Substring(0, offset).Count(c => c == '\n');
        }

        /// <summary>
        /// Branches on the compile outcome. With errors, it reports each error with its line and
        /// status SyntaxError, then cancels the runner. On success, it builds an execution context
        /// and starts the runner with this instance as target. The two flags are passed through as
        /// given.
        /// </summary>
        private void UpdateQueryExecutionResult(IQueryCompiled queryCompiled, bool appStatusWasSessionOpeningWhenStartingCompilingQuery, bool isQueryAutomaticallyExecuted)
        {
            if (queryCompiled.HasErrors)
            {
                var errors = queryCompiled.QueryCompiledError;
                int count = errors.Errors.Count;
                string headerText = count + " syntax error" + (
                    count > 1
                        ? "s"
                        : ""
                );
                var errorsV2 = new List<QueryCompilationError>();
                foreach (IQueryCompilationError iQueryCompilationError in errors.Errors)
                {
                    // Each error's line comes from its SubStringStartPos within the query string
                    // that was compiled, counted by GetLineNumberFromOffset.
                    errorsV2.Add(new QueryCompilationError(iQueryCompilationError.Description,GetLineNumberFromOffset(errors.OriginalQueryString, iQueryCompilationError.SubStringStartPos)));
                }
                var result = new CCQueryResult();
                result.Errors = errorsV2;
                result.QueryStatus = QueryStatus.SyntaxError;
                // Clears the export flag so the next successful run fills the grid instead of
                // writing a document.
                m_isExport = false;
                m_currentAction?.Invoke(result);
                m_QueryEditContext.QueryRunnerAsync.CancelWorkAsync();
            }
            else
            {
                var queryCompiledSuccess = queryCompiled.QueryCompiledSuccess;
                var queryExecutionContext = m_Kernel.GetQueryExecutionContext(queryCompiledSuccess);
                // CodeQueryTimeout is read as seconds; a setting of 30 gives a 30-second limit on
                // the query's execution.
                queryExecutionContext.CQLinqQueryExecTimeOut = TimeSpan.FromSeconds(XDataProvider.GetInstance().CodeQueryTimeout);
                var inputs =
                    new QueryRunnerAsyncInput<QueryExecutor>
                    (
                        queryCompiledSuccess,
                        appStatusWasSessionOpeningWhenStartingCompilingQuery,
                        queryExecutionContext,
                        this
                    );
                // The runner receives this instance as its target; its outcome returns through
                // DoUpdateQueryExecutionResult or DoUpdateQueryExecutionErrorStatus.
                m_QueryEditContext.QueryRunnerAsync.BeginWork(inputs);
            }
        }

        internal void DoUpdateQueryExecutionErrorStatus(IQueryExecutionResult executionErrorResult, string originalQueryString)
        {
            string headerText;
            var errorsV2 = new List<QueryCompilationError>();
            switch (executionErrorResult.Status)
            {
                case QueryExecutionStatus.Error:
                    headerText = "An exception occurred during the query execution.";
                    errorsV2.Add(new (executionErrorResult.Exception.Message, 0));
                    break;
                default:
                    headerText = QueryExecutionResultHelper.GetExecutionErrorDescription(executionErrorResult);
                    errorsV2.Add(new ("Time Out execution",0));
                    break;
            }

            var result = new CCQueryResult();
            result.QueryStatus = QueryStatus.SyntaxError;
            result.Errors = errorsV2;
            m_isExport = false;
            m_currentAction?.Invoke(result);
            m_QueryEditContext.QueryRunnerAsync.CancelWorkAsync();
        }

        internal void DoUpdateQueryExecutionSuccessStatus
            (
                QueryExecutionCurrentStatus status,
                string description, 
                TimeSpan executionDuration
            )
        {
        }

        /// <summary>
        /// Maps the first cell of a record to its NodeBase by cell type. Each case does an "as"
        /// conversion and then a cast. A value lacking the interface becomes null. A value that has
        /// the interface but is not a NodeBase makes the cast throw. Null values and cell types not
        /// listed give null.
        /// </summary>
        internal NodeBase GetCodeElementFromRecord(RecordCellValue recordCellValue)
        {
            if (recordCellValue.m_UntypedValue == null)
            {
                return null;
            }

            switch (recordCellValue.m_RecordCellType)
            {
                case RecordCellType.GetKindOfMethod:
                    var method = recordCellValue.m_UntypedValue as IMethod;
                    return (NodeBase)method;
               
                
                case RecordCellType.GetKindOfSlot:
                    var member = recordCellValue.m_UntypedValue as IMember;
                    return (NodeBase)member;

                case RecordCellType.isKindOfField:
                    var field = recordCellValue.m_UntypedValue as IField;
                    return (NodeBase)field;
               

                case RecordCellType.GetKind:
                    // The GetKind cell type is read as IImportedIssue here. GetRowFromRecord
                    // handles IIssue, IRule and IQualityGate values before it ever calls this
                    // method.
                    var issue = recordCellValue.m_UntypedValue as IImportedIssue;
                    return (NodeBase)issue;


                case RecordCellType.GetKindOfType:
                    var type = recordCellValue.m_UntypedValue as IType;
                    return (NodeBase)type;
             

                case RecordCellType.GetKindOfICodeElement:
                    var element = recordCellValue.m_UntypedValue as ICodeElement;
                    return (NodeBase)element;
               

                case RecordCellType.GetKindOfICodeElementIParent:
                    var elementParent = recordCellValue.m_UntypedValue as ICodeElementParent;
                    return (NodeBase)elementParent;
               

                case RecordCellType.GetKindOfICodeElementProjectNamespaceType:
                    var container = recordCellValue.m_UntypedValue as ICodeContainer;
                    return (NodeBase)container;
          

                case RecordCellType.GetKindOfPackage:
                    var package = recordCellValue.m_UntypedValue as IPackage;
                    return (NodeBase)package;
                

                case RecordCellType.GetKindOfProject:
                    var project = recordCellValue.m_UntypedValue as IProject;
                    return (NodeBase)project;
     


                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Gives the lowercase kind label of a cell. Fixed types map straight to a label. Slot
        /// cells are tested through the member's Is flags, and the ICodeElement families through
        /// runtime interface checks, both in the order project, field, method, type, namespace. A
        /// value matching none gives "". An issue gives its Severity's ToString() followed by
        /// "_issue". Any other cell type gives "nottreated".
        /// </summary>
        private string GetKind(RecordCellValue recordCellValue)
        {
            string kind = "";
            switch (recordCellValue.m_RecordCellType)
            {
                case RecordCellType.GetKindOfMethod:
                    kind = "method";
                    break;
                case RecordCellType.GetKindOfSlot:
                    var member = recordCellValue.m_UntypedValue as IMember;
                    if (member.IsProject)
                        kind = "project";
                    else if (member.IsField)
                        kind = "field";
                    else if (member.IsMethod)
                        kind = "method";
                    else if (member.IsType)
                        kind = "type";
                    else if (member.IsPackage)
                        kind = "namespace";
                    else
                        kind = "";
                    return kind;
                case RecordCellType.isKindOfField:
                    kind = "field";
                    return kind;
                case RecordCellType.GetKindOfType:
                    kind = "type";
                    return kind;
                case RecordCellType.GetKindOfICodeElement:
                case RecordCellType.GetKindOfICodeElementIParent:
                case RecordCellType.GetKindOfICodeElementProjectNamespaceType:
                    if (recordCellValue.m_UntypedValue is IProject)
                        kind = "project";
                    else if (recordCellValue.m_UntypedValue is IField)
                        kind = "field";
                    else if (recordCellValue.m_UntypedValue is IMethod)
                        kind = "method";
                    else if (recordCellValue.m_UntypedValue is NDepend.CodeModel.IType)
                        kind = "type";
                    else if (recordCellValue.m_UntypedValue is IPackage)
                        kind = "namespace";
                    else
                        kind = "";
                    return kind;
                case RecordCellType.GetKindOfPackage:
                    kind = "namespace";
                    return kind;
                case RecordCellType.GetKindOfIIssue:
                    kind = ((IIssue)recordCellValue.m_UntypedValue).Severity.ToString()+ "_issue";
                    return kind;
                case RecordCellType.GetKindOfIRule:
                    kind = "rule";
                    return kind;
                case RecordCellType.GetKindOfProject:
                    kind = "project";
                    return kind;
                default:
                    kind = "nottreated";
                    return kind;
            }
            return kind;
        }

        /// <summary>
        /// Gives capitalized kind labels for issue descriptions. Fields and any other elements fall
        /// through to "element".
        /// </summary>
        public string GetElementKind(ICodeElement element)
        {
            if (element is IProject)
                return "Project";
            else if (element is IPackage)
                return "Namespace";
            else if (element is IType)
                return "Type";
            else if (element is IMethod)
                    return "Method";

            else
                return "element";

        }

        /// <summary>
        /// Returns the display name of a cell, with its kind from GetKind in the out parameter. A
        /// null value gives an empty string with kind "type".
        /// </summary>
        private string GetCellContent(RecordCellValue recordCellValue, out string kind)
        {
            if (recordCellValue.m_UntypedValue == null)
            {
                kind = "type";
                return string.Empty;
            }

            kind = GetKind(recordCellValue);
            switch (recordCellValue.m_RecordCellType)
            {
                case RecordCellType.GetKindOfMethod:
                    var method = recordCellValue.m_UntypedValue as IMethod;
                    return method.Name;
                case RecordCellType.GetKindOfSlot:
                    var member = recordCellValue.m_UntypedValue as IMember;
                    return member.Name;
                case RecordCellType.isKindOfField:
                    var field = recordCellValue.m_UntypedValue as IField;
                    return field.Name;
                case RecordCellType.GetKindOfType:
                    var type = recordCellValue.m_UntypedValue as IType;
                    return type.Name;
                case RecordCellType.GetKindOfICodeElement:
                    var element = recordCellValue.m_UntypedValue as ICodeElement;
                    return element.Name;
                case RecordCellType.GetKindOfICodeElementIParent:
                    var elementParent = recordCellValue.m_UntypedValue as ICodeElementParent;
                    return elementParent.Name;
                case RecordCellType.GetKindOfICodeElementProjectNamespaceType:
                    var container = recordCellValue.m_UntypedValue as ICodeContainer;
                    return container.Name;
                case RecordCellType.GetKindOfPackage:
                    var package = recordCellValue.m_UntypedValue as IPackage;
                    // A namespace with an empty name is shown under its project; in a project
                    // named "Core" it reads "Core.GlobalNamespace".
                    if (package.Name == "")
                        return package.ParentProject.Name + ".GlobalNamespace";
                    return package.Name;
                case RecordCellType.GetKindOfIIssue:
                    var issue = recordCellValue.m_UntypedValue as IIssue;
                    // An issue tied to an element reads "<rule> issue in the <simple name>
                    // <kind>", for example "MyRule issue in the Foo method"; without an element
                    // only the rule name is returned.
                    if (issue.CodeElement != null)
                        return issue.Rule.Name + " issue in the " + issue.CodeElement.SimpleName + " " + GetElementKind(issue.CodeElement).ToLower();
                    return issue.Rule.Name;
                case RecordCellType.GetKindOfIRule:
                    var rule = recordCellValue.m_UntypedValue as IRule;
                    return rule.Name;
                case RecordCellType.GetKindOfProject:
                    var project = recordCellValue.m_UntypedValue as IProject;
                    return project.Name;
                case RecordCellType.GetKindOfIQualityGate:
                    var qualityGate = recordCellValue.m_UntypedValue as IQualityGate;
                    return qualityGate.Name;
                default:
                    break;
            }

            return "nottreated";
        }

        /// <summary>
        /// Wraps each element in a proxy from the data provider, one per element in input order.
        /// Elements that are not NodeBase are passed on as null.
        /// </summary>
        public static List<NodeBaseProxy> GetWrappedList(IEnumerable<ICodeElement> codeElements)
        {
           var  dataprovider = XDataProvider.GetInstance();

            List<NodeBaseProxy> list = new List<NodeBaseProxy>();
            foreach (var element in codeElements)
            {
                list.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(element as NodeBase));
            }
            return list;
        }

        /// <summary>
        /// Same as GetWrappedList for issues, using the provider's issue proxy.
        /// </summary>
        public static List<NodeBaseProxy> GetWrappedIssues(IEnumerable<IIssue> issues)
        {
            var dataprovider = XDataProvider.GetInstance();

            List<NodeBaseProxy> list = new List<NodeBaseProxy>();
            foreach (var issue in issues)
            {
                list.Add(XDataProvider.GetInstance().GetNodeBaseProxyFromIssue(issue));
            }
            return list;
        }
        /// <summary>
        /// Formats every cell after the first. It returns the value and one of the kinds "text",
        /// "int", "double" or "list", which GetRowFromRecord uses to choose a column dictionary.
        /// Debt and interest cells also copy their value into the ref parameters, so the caller can
        /// add them up.
        /// </summary>
        static object FormatNonFirstCellContent(RecordCellValue recordCellValue, IDebtFormatter debtFormatter, ref Debt debt, ref AnnualInterest interest, out string kind, out List<NodeBaseProxy> nodes)
        {
            nodes = null;
            kind = "text";
            // Null nullable numeric cells come out as the integer 0 rather than as empty text.
            if (recordCellValue.m_UntypedValue == null &&
                (recordCellValue.m_RecordCellType == RecordCellType.GetKindOfNullableInt ||
                 recordCellValue.m_RecordCellType == RecordCellType.GetKindOfNullableDouble ||
                 recordCellValue.m_RecordCellType == RecordCellType.GetKindOfNullableUInt))
            {
                kind = "int";
                return 0;
            }

            // Any other null cell becomes empty text.
            if (recordCellValue.m_UntypedValue == null)
                return "";
            object obj;
            switch (recordCellValue.m_RecordCellType)
            {
                case RecordCellType.GetKindOfEnumerableIMethods:
                    var l1 = (recordCellValue.m_UntypedValue as IEnumerable<IMethod>);
                    // Enumerable cells become proxy lists, returned both as the value and through
                    // nodes.
                    nodes = GetWrappedList(recordCellValue.m_UntypedValue as IEnumerable<IMethod>);
                    obj = nodes;
                    kind = "list";
                    break;
                case RecordCellType.GetKindOfEnumerableIFields:
                    var l2 = (recordCellValue.m_UntypedValue as IEnumerable<IField>);
                    nodes = GetWrappedList(recordCellValue.m_UntypedValue as IEnumerable<IField>);
                    obj = nodes;
                    kind = "list";
                    break;
                case RecordCellType.GetKindOfEnumerableITypes:
                    var l3 = (recordCellValue.m_UntypedValue as IEnumerable<IType>);
                    nodes = GetWrappedList(recordCellValue.m_UntypedValue as IEnumerable<IType>);
                    obj = nodes;
                    kind = "list";
                    break;
                case RecordCellType.GetKindOfEnumerableIProjects:
                    var l4 = (recordCellValue.m_UntypedValue as IEnumerable<IProject>);
                    nodes = GetWrappedList(recordCellValue.m_UntypedValue as IEnumerable<IProject>);
                    obj = nodes;
                    kind = "list";
                    break;
                case RecordCellType.GetKindOfEnumerableIPackages:
                    var l5 = (recordCellValue.m_UntypedValue as IEnumerable<IPackage>);
                    nodes = GetWrappedList(recordCellValue.m_UntypedValue as IEnumerable<IPackage>);
                    obj = nodes;
                    kind = "list";
                    break;
                case RecordCellType.GetKindOfEnumerableIIssues:
                    var l6 = (recordCellValue.m_UntypedValue as IEnumerable<IIssue>);
                    nodes = GetWrappedIssues(recordCellValue.m_UntypedValue as IEnumerable<IIssue>);
                    obj = nodes;
                    kind = "list";
                    break;
                case RecordCellType.GetKindOfEnumerableISlots:
                    var l7 = (recordCellValue.m_UntypedValue as IEnumerable<IMember>);
                    nodes = GetWrappedList(recordCellValue.m_UntypedValue as IEnumerable<IMember>);
                    obj = nodes;
                    kind = "list";
                    break;
                case RecordCellType.GetKindOfMethod:
                case RecordCellType.isKindOfField:
                case RecordCellType.GetKindOfType:
                case RecordCellType.GetKindOfPackage:
                case RecordCellType.GetKindOfICodeElement:
                    obj = (recordCellValue.m_UntypedValue as ICodeElement).Name;
                    kind = "text";
                    break;
                case RecordCellType.GetKindOfProject:
                    obj = (recordCellValue.m_UntypedValue as ICodeElement).Name;
                    kind = "text";
                    break;
                case RecordCellType.GetKindOfTimeSpan:
                    // A TimeSpan cell holds a Debt here. It is stored in the ref parameter, then
                    // formatted by the debt formatter after converting it to TimeSpan.
                    debt = (Debt)recordCellValue.m_UntypedValue;
                    obj = debtFormatter.ToString((TimeSpan)(Debt)recordCellValue.m_UntypedValue);
                    kind = "text";
                    break;
                case RecordCellType.GetKindOfNullableTimeSpan:
                    // A nullable TimeSpan cell holds an AnnualInterest, handled the same way
                    // through the interest parameter.
                    interest = (AnnualInterest)recordCellValue.m_UntypedValue;
                    obj = debtFormatter.ToString((TimeSpan)(AnnualInterest)recordCellValue.m_UntypedValue);
                    kind = "text";
                    break;
                case RecordCellType.GetKindOfDateTime:
                    // The DateTime cell type is unboxed as TimeSpan and shown with CustomToString.
                    obj = ((TimeSpan)recordCellValue.m_UntypedValue).CustomToString();
                    kind = "text";
                    break;
                default:
                    // Other values are turned into text, and the text is parsed back into a number
                    // when it can be. "42" gives int 42 and "3.14159" gives double 3.14, rounded
                    // to two places. "abc" stays text. double.TryParse uses the current culture.
                    obj = recordCellValue.m_UntypedValue != null
                        ? (recordCellValue.m_UntypedValue).ToString()
                        : "N\\A";

                    if (obj is string text)
                    {
                        if (int.TryParse(text, out int intValue))
                        {
                            obj = intValue;
                            kind = "int";
                        }
                        else if (double.TryParse(text, out double doubleValue))
                        {
                            obj = Math.Round(doubleValue,2);
                            kind = "double";
                        }
                    }

                    break;
            }
            return obj;
        }

        /// <summary>
        /// Builds one grid row. Cell 0 gives the row's proxy: an issue, rule or quality gate proxy,
        /// or else a code element proxy. Cells 1 and later are filed under their own index j, so
        /// column 1 is the first data column. It returns null when the element is out of m_scope,
        /// and the caller then drops the row.
        /// </summary>
        internal CCQueryRowResult? GetRowFromRecord(RecordBase record, IDebtFormatter debtFormatter, ref Debt debt, ref AnnualInterest interest)
        {
            var dataprovider = XDataProvider.GetInstance();
            var row = new CCQueryRowResult();
            if (record != null  && record[0].m_UntypedValue != null && record[0].m_UntypedValue is IIssue issue)
            {
                // Issues are filtered by their element's scope; issues without an element are
                // always kept.
                if (issue.CodeElement != null && !issue.CodeElement.IsInScope(m_scope))
                    return null;
                row.NodeProxy = XDataProvider.GetInstance().GetNodeBaseProxyFromIssue(issue);
            }
            else if (record != null && record[0].m_UntypedValue != null && record[0].m_UntypedValue is IRule rule)
            {
                row.NodeProxy = XDataProvider.GetInstance().GetNodeBaseProxyFromRule(rule);
            }
            else if (record != null && record[0].m_UntypedValue != null && record[0].m_UntypedValue is IQualityGate qualityGate)
            {
                row.NodeProxy = XDataProvider.GetInstance().GetNodeBaseProxyFromQualityGate(qualityGate);
            }
            else
            {
                var nodeBase = GetCodeElementFromRecord(record[0]);
                if (nodeBase != null && !nodeBase.IsInScope(m_scope))
                    return null;
                row.NodeProxy =
                    XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(nodeBase);
            }
            // When a row has several debt or interest cells, each one overwrites the ref value, so
            // only the last one of each counts.
            for (int j = 1; j < record.RecordArity; j++)
            {
                    var content = FormatNonFirstCellContent
                (
                   record[j],
                    debtFormatter,
                    ref debt,
                    ref interest,
                    out string kind,
                    out List<NodeBaseProxy> nodes
                );
                if (kind == "text")
                    row.StringColumns[j] = (string)content;
                else if (kind == "int")
                    row.NumberColumns[j] = (int)content;
                else if (kind == "double")
                    row.NumberColumns[j] = (double)content;
                else if (kind == "list")
                    row.ListColumns[j] = nodes;
            }
            return row;
        }

        /// <summary>
        /// Looks up a proxy's parent in the result's Parents map. It returns null when that parent
        /// was never stored: the code base view, or anything above issue or rule rows.
        /// </summary>
        public static NodeBaseProxy GetParent(CCQueryResult currentResult, NodeBaseProxy nodeBaseProxy)
        {
            if (currentResult.Parents.ContainsKey(nodeBaseProxy.ParentId))
            {
                return currentResult.Parents[nodeBaseProxy.ParentId];
            }

            return null;
        }

        /// <summary>
        /// Walks up through the stored ancestors to the first one with the Type bit and without the
        /// Enum bit. For a method declared in a class, that is the class.
        /// </summary>
        public static NodeBaseProxy GetParentType(CCQueryResult currentResult, NodeBaseProxy nodeBaseProxy)
        {
            NodeBaseProxy parent = GetParent(currentResult, nodeBaseProxy);
            while (parent != null)
            {
                if ((parent.KindOfNode & GalveNo.API.CodeModel.KindOfElement.Type) != 0 &&
                    (parent.KindOfNode & GalveNo.API.CodeModel.KindOfElement.Enum) == 0)
                    return parent;

                parent = GetParent(currentResult, parent);
            }
            return null;
        }

        /// <summary>
        /// Walks up to the first ancestor with the Project bit set.
        /// </summary>
        public static NodeBaseProxy GetParentProject(CCQueryResult currentResult, NodeBaseProxy nodeBaseProxy)
        {
            NodeBaseProxy parent = GetParent(currentResult, nodeBaseProxy);
            while (parent != null)
            {
                if ((parent.KindOfNode & GalveNo.API.CodeModel.KindOfElement.Project) != 0)
                    return parent;

                parent = GetParent(currentResult, parent);
            }
            return null;
        }

        /// <summary>
        /// Unlike the walks above, this one matches only a kind exactly equal to Namespace, not any
        /// kind that merely has that bit.
        /// </summary>
        public static NodeBaseProxy GetParentNamespace(CCQueryResult currentResult, NodeBaseProxy nodeBaseProxy)
        {
            NodeBaseProxy parent = GetParent(currentResult, nodeBaseProxy);
            while (parent != null)
            {
                if (parent.KindOfNode == (GalveNo.API.CodeModel.KindOfElement.Namespace))
                    return parent;

                parent = GetParent(currentResult, parent);
            }
            return null;
        }

        /// <summary>
        /// Sorts rows by the chosen column. Project, namespace and type keys, each taken only when
        /// its grouping flag is set, break ties between equal values. Descending order reverses the
        /// value and all three keys. The projection is lazy, so the keys are computed while the
        /// rows are being ordered.
        /// </summary>
        private IEnumerable<CCQueryRowResult> SortRows(
    IEnumerable<CCQueryRowResult> rows,CCQueryResult result,
    GroupingMode grouping,
    int sortColumnIndex,
    bool sortAscending)
        {
            var enriched = rows.Select((row) =>
            {
                string projectKey = grouping.HasFlag(GroupingMode.Project) ? GetGroupingKey(row,result, KindOfElement.Project) : "";
                string namespaceKey = grouping.HasFlag(GroupingMode.Namespace) ? GetGroupingKey(row, result, KindOfElement.Namespace) : "";
                string typeKey = grouping.HasFlag(GroupingMode.Type) ? GetGroupingKey(row, result, KindOfElement.Type | KindOfElement.Interface | KindOfElement.Struct | KindOfElement.Enum) : "";

                IComparable sortValue;
                // Picks the sort value from the column dictionaries in this order: number, string,
                // then list count (a list of 3 proxies sorts as 3). The node name is used when the
                // column is absent from the row.
                if (row.NumberColumns.TryGetValue(sortColumnIndex, out double num))
                    sortValue = num;
                else if (row.StringColumns.TryGetValue(sortColumnIndex, out string str))
                    sortValue = str ?? string.Empty;
                else if (row.ListColumns.TryGetValue(sortColumnIndex, out List<NodeBaseProxy> list))
                    sortValue = list?.Count ?? 0;
                else
                    sortValue = row.NodeProxy?.Name ?? string.Empty;

                return new
                {
                    Row = row,
                     Keys = (Project: projectKey, Namespace: namespaceKey, Type: typeKey, Value: sortValue)
                };

            });

            // CompareValues orders the mixed values, numbers and strings alike. The three grouping
            // keys use the default string comparer.
            var cType = Comparer<IComparable>.Create(CompareValues);

            var ordered = sortAscending
                ? enriched
                    .OrderBy(x => x.Keys.Value, cType)    // Tri sur la valeur choisie  ascendant 
                    .ThenBy(x => x.Keys.Project)
                    .ThenBy(x => x.Keys.Namespace)
                    .ThenBy(x => x.Keys.Type)
                : enriched
                    .OrderByDescending(x => x.Keys.Value, cType)    // Tri sur la valeur choisie  descendant
                    .ThenByDescending(x => x.Keys.Project)
                    .ThenByDescending(x => x.Keys.Namespace)
                    .ThenByDescending(x => x.Keys.Type);

            return ordered.Select(x => x.Row);
        }

        

        /// <summary>
        /// Walks up from the row's node through the Parents map and returns the name of the first
        /// ancestor sharing any bit with the mask. The row's own node is never tested. It returns
        /// "" when the chain ends or the node is null.
        /// </summary>
        private string GetGroupingKey(CCQueryRowResult row, CCQueryResult result, KindOfElement kind)
        {
            var node = row.NodeProxy;
            CCQueryResult cCQuery = result;
            NodeBaseProxy element = null;

            while (true)
            {
                bool c;
                if (node != null)
                {
                    _ = node.ParentId;
                    c = cCQuery.Parents.TryGetValue(node.ParentId, out element);
                }
                else
                    c = false;
                if (!c)
                {
                    break;
                }

                if ((kind & element.KindOfNode) != 0)
                    return element.Name;
                node = element;
            }

            return "";
        }

        /// <summary>
        /// Sorts only when sortColumnIndex is 0 or more, then keeps one page; pageNumber starts at
        /// 1. With 45 rows and pageSize 20 there are 3 pages, and page 3 skips 40 rows and keeps 5.
        /// Rows is replaced by that page and PageCount by the page total.
        /// </summary>
        public void GetPagedAndSorted(CCQueryResult result,GroupingMode grouping, int sortColumnIndex, bool sortAscending, int pageNumber, int pageSize)
        {
            int totalCount = result.Rows.Count;
            var ordered = result.Rows;
            if (sortColumnIndex >= 0)
                ordered = SortRows(result.Rows, result, grouping, sortColumnIndex, sortAscending).ToList();
            result.PageCount = (int)Math.Ceiling((double)totalCount / pageSize);
            result.Rows = ordered.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToList();

        }


        /// <summary>
        /// Builds the whole grid result and hands it to the callback. A single-scalar result
        /// becomes one row. A record result becomes filtered rows plus debt totals, a summary, the
        /// Parents map, statistics and paging.
        /// </summary>
        public void UpdateDataGrid(IQueryExecutionSuccessResultInternal queryExecutionSuccessResult)
        {

            var currentResult = new CCQueryResult();

            currentResult.Rows = new List<CCQueryRowResult>();
            currentResult.Columns = new List<string>();
            currentResult.KindofMatch = (RecordCellType2)queryExecutionSuccessResult.KindOfMatch;
            // A scalar result gets either one metric row (value in column 1, no node) or one
            // quality gate row with the gate's status text in column 1. Neither gets the query
            // text, paging or sorting.
            if (queryExecutionSuccessResult.IsSingleScalarResult)
            {
                currentResult.IsSingleScalar = true;
                if (queryExecutionSuccessResult.SingleScalarValue.HasValue)
                {
                    currentResult.Columns.Add("metric");
                    CCQueryRowResult row = new CCQueryRowResult();
                    row.NodeProxy = null;
                    row.NumberColumns[1] = (double)queryExecutionSuccessResult.SingleScalarValue;
                    currentResult.Rows.Add(row);
                }
                else
                {
                    var status = queryExecutionSuccessResult.QualityGateStatus;
                    currentResult.QualityGateStatus = queryExecutionSuccessResult.QualityGateStatus.ToString();
                    currentResult.Columns.Add("Quality Gate");
                    currentResult.Columns.Add("Status");
                    CCQueryRowResult row = new CCQueryRowResult();
                    row.NodeProxy = XDataProvider.GetInstance().GetNodeBaseProxyFromQualityGate(queryExecutionSuccessResult.GetQualityGate());
                    row.StringColumns[1] = currentResult.QualityGateStatus;
                    currentResult.Rows.Add(row);
                }
            }
            else
            {
                if (queryExecutionSuccessResult.Records.Count > 0)
                {
                    // Column headers are added only when there are records, and they are shortened
                    // by substring: a header containing "Cyclomatic" becomes "CC", "lines of code"
                    // becomes "LOC", "lines of comments" becomes "Comments".
                    foreach (string column in queryExecutionSuccessResult.ColumnsNames)
                    {
                        if (column.Contains("Cyclomatic"))
                            currentResult.Columns.Add("CC");
                        else if (column.Contains("lines of code"))
                            currentResult.Columns.Add("LOC");
                        else if (column.Contains("lines of comments"))
                            currentResult.Columns.Add("Comments");
                        else
                            currentResult.Columns.Add(column);
                    }
                }
                
                Debt localDebt = new Debt();
                AnnualInterest localInterest = new AnnualInterest();
                foreach (var record in queryExecutionSuccessResult.Records)
                {
                    // Fresh values for each record, so a row without debt cells leaves them at
                    // default and adds nothing. Rows dropped by scope add nothing either.
                    Debt uD = new Debt();
                    AnnualInterest uA = new AnnualInterest();
                    var row = GetRowFromRecord(
                        record,
                        XDataProvider.GetInstance().DebtFormatter,
                        ref uD,
                        ref uA);

                    if (row != null)
                    {
                        currentResult.Rows.Add(row);


                        if (uD != new Debt())
                        {
                            localDebt += uD;
                        }

                        if (uA != new AnnualInterest())
                        {
                            localInterest += uA;
                        }
                    }
                }

                currentResult.ResultSummary = new QueryResultSummary();

                // Totals are formatted with the same debt formatter as the cells. With no debt
                // cells they format a zero TimeSpan.
                currentResult.ResultSummary.TechnicalDebt = XDataProvider.GetInstance().DebtFormatter.ToString((TimeSpan)localDebt);
                currentResult.ResultSummary.AnnualInterest = XDataProvider.GetInstance().DebtFormatter.ToString((TimeSpan)localInterest);
                currentResult.ResultSummary.ResultDescription = queryExecutionSuccessResult.Description;
                currentResult.ResultSummary.IsRuleViolated = queryExecutionSuccessResult.IsARuleViolated;
                currentResult.ResultSummary.Kind = queryExecutionSuccessResult.KindOfMatch.ToString();
                currentResult.ResultSummary.QueryKind = queryExecutionSuccessResult.KindOfCodeQueryExpression.ToString();
                var dataProvider = XDataProvider.GetInstance();
                // Builds the Parents map used by GetParent and GetGroupingKey. It holds every
                // ancestor of each row's node, up to but not including the code base view. Each
                // ancestor is stored once, keyed by its proxy's id (an older build's element has
                // its newer version's, or one of its own). Issue and rule rows add no ancestors,
                // so they get no grouping keys and no parent statistics.
                foreach (var res in currentResult.Rows)
                {
                    if (res.NodeProxy.KindOfNode != GalveNo.API.CodeModel.KindOfElement.Issue
                        && res.NodeProxy.KindOfNode != GalveNo.API.CodeModel.KindOfElement.Rule)
                    {
                        NodeBase n = null;

                        n = dataProvider.GetNodeBaseById(res.NodeProxy.Id);

                        if (n != null ||
                            ((res.NodeProxy.KindOfNode & GalveNo.API.CodeModel.KindOfElement.Rule) != 0))
                        {
                            NodeBase parent = null;

                            // A kind that carries the Rule bit without equalling Rule passes even
                            // with no node for its id. Its first ancestor then comes from the
                            // proxy's ParentId, not from the node's Parent.
                            if ((res.NodeProxy.KindOfNode & GalveNo.API.CodeModel.KindOfElement.Rule) != 0)
                                parent = dataProvider.GetNodeBaseById(res.NodeProxy.ParentId);
                            else
                                parent = n.Parent as NodeBase;

                            while (parent != null && !(parent is ICodeBaseView))
                            {
                                var parentProxy = XDataProvider.GetInstance().GetNodeBaseProxyFromNodeBase(parent);
                                // An ancestor shared by many rows is stored once, so the map never
                                // holds more than one entry per ancestor id.
                                if (!currentResult.Parents.ContainsKey(parentProxy.Id))
                                {
                                    currentResult.Parents[parentProxy.Id] = parentProxy;
                                }

                                parent = parent.Parent as NodeBase;
                            }
                        }
                    }
                }

                // Top-five statistics are only computed when the match kind text is "Type" or
                // "Method". Rows are taken by the kind's bit (TypePublicClass, MethodPublicPlain
                // ...), and elements with no project or namespace ancestor are not counted.
                if (currentResult.ResultSummary.Kind == "Type")
                {
                    // Despite its name, this list holds type proxies in this branch.
                    var methods = currentResult.Rows.Select(r => r.NodeProxy).Where(p => (p.KindOfNode & KindOfElement.Type) != 0).ToList();
                    var projectGroup = methods
        .GroupBy(m => GetParentProject(currentResult, m)?.Name)
        .Where(g => g.Key != null)
        .Select(g => new { Name = g.Key, Count = g.Count() })
        .OrderByDescending(x => x.Count)
        .Take(5)
        .ToList();
                    // The empty-named global namespace is filtered after ordering and before Take,
                    // so up to five named namespaces remain.
                    var namespaceProjectGroup = methods
        .GroupBy(m => GetParentNamespace(currentResult, m)?.Name)
        .Where(g => g.Key != null)
        .Select(g => new { Name = g.Key, Count = g.Count() })
        .OrderByDescending(x => x.Count)
.Where((x) => x.Name != "")
.Take(5)
        .ToList();

                    if (projectGroup.Any())
                    {
                        foreach (var item in projectGroup)
                        {
                            // Keys are names, so two projects with the same name would share one
                            // entry; counts come from the sorted groups, largest first.
                            currentResult.ResultStatistics.TopProjects[item.Name] = item.Count;
                        }
                    }
                    if (namespaceProjectGroup.Any())
                    {
                        foreach (var item in namespaceProjectGroup)
                        {
                            currentResult.ResultStatistics.TopNamespaces[item.Name] = item.Count;
                        }
                    }
                } else if (currentResult.ResultSummary.Kind == "Method")
                {
                    var methods = currentResult.Rows.Select(r => r.NodeProxy).Where(m => (m.KindOfNode & KindOfElement.Method) != 0).ToList();
                    var projectGroup = methods
        .GroupBy(m => GetParentProject(currentResult, m)?.Name)
        .Where(g => g.Key != null)
        .Select(g => new { Name = g.Key, Count = g.Count() })
        .OrderByDescending(x => x.Count)
        .Take(5)
        .ToList();
                    var namespaceProjectGroup = methods
        .GroupBy(m => GetParentNamespace(currentResult, m)?.Name)
        .Where(g => g.Key != null)
        .Select(g => new { Name = g.Key, Count = g.Count() })
        .OrderByDescending(x => x.Count)
        .Where((x) => x.Name != "")
        .Take(5)
        .ToList();
                    // Groups methods by their nearest non-enum type ancestor and leaves out the
                    // "__Globals" type before keeping five.
                    var parentProjectGroup = methods
        .GroupBy(m => GetParentType(currentResult,m)?.Name)
        .Where(g => g.Key != null)
        .Select(g => new { Name = g.Key, Count = g.Count() })
        .OrderByDescending(x => x.Count).Where((x) => x.Name != "__Globals")
        .Take(5)
        .ToList();


                    if (projectGroup.Any())
                    {
                        foreach (var item in projectGroup)
                        {
                            currentResult.ResultStatistics.TopProjects[item.Name] = item.Count;
                        }
                    }
                    if (namespaceProjectGroup.Any())
                    {
                        foreach (var item in namespaceProjectGroup)
                        {
                            currentResult.ResultStatistics.TopNamespaces[item.Name] = item.Count;
                        }
                    }

                    if (parentProjectGroup.Any())
                    {
                        foreach (var item in parentProjectGroup)
                        {
                            currentResult.ResultStatistics.TopTypes[item.Name] = item.Count;
                        }
                    }
                }


                // Paging and sorting use the settings saved by the latest ExecuteQuery call, not
                // values carried in the result.
                currentResult.Query = m_currentQuery;

                currentResult.CurrentPage = m_currentPage;

                if (m_currentPage != -1)
                    GetPagedAndSorted(currentResult,m_groupingMode, m_sorted, m_ascending, m_currentPage, m_pagesize);


            }

            // Called for scalar and record results alike; a run that only exported a document
            // never reaches here.
            m_currentAction?.Invoke(currentResult);


        }
        /// <summary>
        /// Takes a successful execution. In export mode it clears the flag first, formats the
        /// result with its statistics, writes it in m_ExportToWhat format using the session's
        /// project name, analysis date and file path, and returns without calling the callback.
        /// Otherwise it builds the grid.
        /// </summary>
        internal void DoUpdateQueryExecutionResult
        (
            IQueryExecutionSuccessResultInternal queryExecutionSuccessResult, 
            bool appStatusWasSessionOpeningWhenStartingCompilingQuery
        )
        {
            if (m_isExport)
            {
                m_isExport = false;
                IList<Statistic> statistics = QueryExecutionResultHelper.ComputeListOfStatistics(queryExecutionSuccessResult);
                var queryResultContext = new QueryResultContext(m_Kernel, statistics, EventSender.QueryResultExpanded, queryExecutionSuccessResult.DoWeShowSeverityIconWithInterest(), queryExecutionSuccessResult.RelyOn);

                QueryResultContentFormatted resultFormatted = new QueryResultContentFormatted(queryExecutionSuccessResult, queryResultContext);
                QueryResultExporter.ExportSingleQueryResultToDocument(resultFormatted, m_ExportToWhat, m_Kernel.Session.State.CurrentAnalysisProperties.ProjectNameAndAnalysisDate, m_Kernel.Session.State.CurrentAnalysisProperties.ProjectFilePath, m_Kernel.App.Context.MessageBoxShower, OpenDocumentOnQueryResult.Aggregate);
                return;
            }
            UpdateDataGrid(queryExecutionSuccessResult);
        }

        /// <summary>
        /// Compares mixed sort values. Nulls come first. Two numbers compare as doubles, and a
        /// number against a numeric string parses the string. Anything else compares as text,
        /// ignoring case. So 10 against 9 gives positive, 9 against "10" gives negative, and "10"
        /// against "9" as text gives negative, because '1' sorts before '9'.
        /// </summary>
        internal static int CompareValues(IComparable a, IComparable b)
        {
            if (a == null && b == null)
                return 0;
            if (a == null)
                return -1;
            if (b == null)
                return 1;

            if (IsNumeric(a) && IsNumeric(b))
                return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));

            if (IsNumeric(a) && b is string bText && double.TryParse(bText, out double bValue))
                return Convert.ToDouble(a).CompareTo(bValue);

            if (IsNumeric(b) && a is string aText && double.TryParse(aText, out double aValue))
                return aValue.CompareTo(Convert.ToDouble(b));

            return string.Compare(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True only for the built-in numeric types, so numeric strings and TimeSpan values are not
        /// counted as numbers.
        /// </summary>
        internal static bool IsNumeric(object obj)
        {
            return obj is sbyte || obj is byte || obj is short || obj is ushort ||
                   obj is int || obj is uint || obj is long || obj is ulong ||
                   obj is float || obj is double || obj is decimal;
        }
    }
}
