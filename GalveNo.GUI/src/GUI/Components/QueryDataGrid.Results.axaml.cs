/*
 * Shows query results in a hierarchical tree grid with paging, server-side column sorting, export
 * and regrouping by project, namespace, type, file or folder. Queries go to the platform proxy's
 * ExecuteQuery with a page, a sort column (-1 for the query's own order), a page size, a direction
 * and a grouping mode, and its callback hands the result to UpdateTreeDataGrid. That method
 * fetches file paths when file or folder grouping needs them, builds a column per result column
 * from the kind of its values, and nests rows under grouping rows chosen by GetParent. The query,
 * page, sort state, grouping flags and last result live in shared fields, so paging and sorting
 * re-query while grouping checkboxes only rebuild.
 */
#region

using NodeKind = GalveNo.API.CodeModel.KindOfElement;
using System;
using System.Collections;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Models.TreeDataGrid;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform.Storage;
using Avalonia.VisualTree;
using LoadingIndicators.Avalonia;
using GalveNo.API;
using GalveNo.API.CodeModel;
using GalveNo.API.Issue;
using GalveNo.API.Query;
using System.Text.RegularExpressions;
using AvaloniaEdit;
using Avalonia.Collections;
using GalveNo.Helpers;
using System.Reflection;
using Avalonia.Controls.Documents;
using GalveNo.CodeModel;

#endregion
namespace GalveNo.GUI.Components;

/// <summary>
/// Interaction logic for QueryDataGrid.xaml
/// </summary>
public partial class QueryDataGrid : UserControl
{
    /// <summary>
    /// Shows the page before the current one by asking the proxy again with the same query, scope,
    /// page size and grouping mode; on page 1 nothing happens. UpdateTreeDataGrid is called with
    /// isNewResult false, so the column arrows are kept. It hides the spinner once the page is
    /// built and sets m_CurrentPage from the page the result reports.
    /// </summary>
    async void PreviousPage_Click(object sender, RoutedEventArgs e)
    {
        if (m_CurrentPage > 1)
        {
            ShowSpinner();
            m_CurrentPage--;
            var ascending = true;
            var sorted = -1;

            // Keeps the last sorted column and direction when changing page. With no sort yet, the
            // page keeps the query's own order (-1), as Execute asked for the first page.
            if (_lastSortedColumnIndex.HasValue)
                sorted = _lastSortedColumnIndex.Value;

            // The stored direction of that column is reused. Going from page 3 to page 2 under a
            // descending sort of column 2 asks for page 2, still sorted descending by column 2.
            // Without a stored direction the page is asked for in ascending order.
            if (_lastSortedColumnIndex.HasValue &&
                _columnSortDirections.TryGetValue(_lastSortedColumnIndex.Value, out bool previousDirection))
            {
                ascending = previousDirection;
            }
            var xDataProvider = CCApplication.GetInstance().PlatformProxy;
            // The callback rebuilds the grid and then expands every row, so the grouping rows are
            // open again after the rebuild.
            xDataProvider.ExecuteQuery(m_currentQuery, m_Scope, m_CurrentPage, sorted, m_MainWindow.ConfigSettings.ProjectParserSettings.RowsPerPage, ascending, GetGroupingMode(), result =>
            {
                UpdateTreeDataGrid(result, false);
                ExpandAll();
            });


        }
    }

    // Export
    async void ExportHTML_Click(object sender, RoutedEventArgs e)
    {
        // Each export passes the current query, scope and grouping mode to the proxy. No page
        // number or sort column is passed, and only the format differs between the four export
        // handlers.
        var xDataProvider = CCApplication.GetInstance().PlatformProxy;
        xDataProvider.ExportQuery(m_currentQuery, ExportToWhat.HTML, m_Scope, GetGroupingMode());
    }

    async void ExportText_Click(object sender, RoutedEventArgs e)
    {
        var xDataProvider = CCApplication.GetInstance().PlatformProxy;
        xDataProvider.ExportQuery(m_currentQuery, ExportToWhat.TXT, m_Scope, GetGroupingMode());
    }

    async void ExportXML_Click(object sender, RoutedEventArgs e)
    {
        var xDataProvider = CCApplication.GetInstance().PlatformProxy;
        xDataProvider.ExportQuery(m_currentQuery, ExportToWhat.XML, m_Scope, GetGroupingMode());
    }

    async void ExportCSV_Click(object sender, RoutedEventArgs e)
    {
        var xDataProvider = CCApplication.GetInstance().PlatformProxy;
        xDataProvider.ExportQuery(m_currentQuery, ExportToWhat.CSV, m_Scope, GetGroupingMode());
    }

    async void Description_Click(object sender, RoutedEventArgs e)
    {

    }


    async void Collapse_Click(object sender, RoutedEventArgs e)
    {
        // The grid source is cast to the hierarchical source that UpdateTreeDataGrid installs;
        // when the grid was cleared the cast gives null.
        CollapseAllRows(treeDataGrid.Source as HierarchicalTreeDataGridSource<CCQueryRowResult>);
    }

    async void Expand_Click(object sender, RoutedEventArgs e)
    {
        ExpandAllRows(treeDataGrid.Source as HierarchicalTreeDataGridSource<CCQueryRowResult>);
    }

    /// <summary>
    /// Called after each rebuild in these handlers so that grouping rows open.
    /// </summary>
    public void ExpandAll()
    {
        ExpandAllRows(treeDataGrid.Source as HierarchicalTreeDataGridSource<CCQueryRowResult>);
    }


    /// <summary>
    /// Project grouping can be combined with namespace and type grouping but not with file or
    /// folder grouping, so those two are cleared in both the flags and the checkboxes. The grid is
    /// rebuilt from currentResult without a new query. Before any result is shown, currentResult is
    /// null and UpdateTreeDataGrid does nothing.
    /// </summary>
    async void AssemblyCheck_Click(object sender, RoutedEventArgs e)
    {
        m_IsFileChecked = false;
        m_IsFolderChecked = false;
        FileCheck.IsChecked = false;
        FolderCheck.IsChecked = false;
        m_IsProjectChecked = AssemblyCheck.IsChecked!.Value;
        UpdateTreeDataGrid(currentResult, true);

        ExpandAll();
    }

    /// <summary>
    /// Follows the same pattern as project grouping, for the namespace level; GetParent also
    /// applies this flag to modules.
    /// </summary>
    async void NamespaceCheck_Click(object sender, RoutedEventArgs e)
    {
        m_IsFileChecked = false;
        m_IsFolderChecked = false;
        FileCheck.IsChecked = false;
        FolderCheck.IsChecked = false;
        m_IsNamespaceChecked = NamespaceCheck.IsChecked!.Value;
        UpdateTreeDataGrid(currentResult, true);
        
        ExpandAll();
    }

    /// <summary>
    /// Follows the same pattern for type definitions, which GetParent recognises by the Type bit of
    /// an ancestor's kind.
    /// </summary>
    async void TypeCheck_Click(object sender, RoutedEventArgs e)
    {
        m_IsFileChecked = false;
        m_IsFolderChecked = false;
        FileCheck.IsChecked = false;
        FolderCheck.IsChecked = false;
        m_IsTypeChecked = TypeCheck.IsChecked!.Value;
        UpdateTreeDataGrid(currentResult, true);

        ExpandAll();
    }

    /// <summary>
    /// File grouping implies folder grouping: checking File also checks Folder, so rows nest as
    /// folder, file, element. Unchecking File leaves Folder as it is. The code-level groupings are
    /// cleared. Before any result exists the click changes no state.
    /// </summary>
    async void FileCheck_Click(object sender, RoutedEventArgs e)
    {
        if (currentResult != null)
        {
            m_IsFileChecked = FileCheck.IsChecked!.Value;
            if (m_IsFileChecked)
            {
                FolderCheck.IsChecked = true;
                m_IsFolderChecked = true;
            }

            
            m_IsTypeChecked = false;
            m_IsNamespaceChecked = false;
            m_IsProjectChecked = false;
            TypeCheck.IsChecked = false;
            AssemblyCheck.IsChecked = false;
            NamespaceCheck.IsChecked = false;
            
            UpdateTreeDataGrid(currentResult, true); 

        }
    }

    /// <summary>
    /// Folder grouping turns off project, namespace and type grouping but leaves file grouping
    /// unchanged. While folder grouping is on, GetParent's folder branch runs before its file
    /// branch.
    /// </summary>
    async void FolderCheck_Click(object sender, RoutedEventArgs e)
    {
        if (currentResult != null)
        {
            m_IsFolderChecked = FolderCheck.IsChecked!.Value;

            m_IsTypeChecked = false;
            m_IsNamespaceChecked = false;
            m_IsProjectChecked = false;
            TypeCheck.IsChecked = false;
            AssemblyCheck.IsChecked = false;
            NamespaceCheck.IsChecked = false;
            
            UpdateTreeDataGrid(currentResult, true); 

        }
    }

    /// <summary>
    /// Returns the deepest directory shared by the file paths of the rows' root nodes; folder
    /// grouping uses it as the top folder. Paths are deduplicated without regard to case, and empty
    /// paths and the two internals.hxx paths are skipped. No path gives "". A single path gives its
    /// directory, but only if the file exists on disk; otherwise it gives "". Several paths are
    /// compared segment by segment: C:\src\a\x.cs and C:\src\b\y.cs give C:, then C:\src, stop at
    /// a, and return C:\src.
    /// </summary>
    public static string FindCommonPath(string Separator, List<CCQueryRowResult> rows)
    {
        HashSet<string> files = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        foreach (var r in rows)
        {
            NodeBaseProxy root = r.GetRootNode();

            if (root == null)
                continue;

            // Every non-null NodeBaseProxy matches this case, so every root node reaches the
            // file-path test.
            switch (root)
            {
                case NodeBaseProxy node:
                    var df = node.FilePath;
                    if (string.IsNullOrEmpty(df) || df.Equals(@"c:\internals.hxx", StringComparison.OrdinalIgnoreCase) || df.Equals(@"/home/internals.hxx", StringComparison.OrdinalIgnoreCase))
                        continue;
                    files.Add(df);
                    break;
            }
        }
        if (files.Count == 0)
            return "";

        if (files.Count == 1)
        {
            var f = files.First();
            if (File.Exists(f))
            {
                var fileInfo = new FileInfo(f);
                return fileInfo.DirectoryName;
            }
            return "";
        }

        var Paths = new List<string>();
        foreach (var file in files)
        {
            if (file != null)
                Paths.Add(file!.Replace("/", "\\"));
        }

        string CommonPath = string.Empty;
        // The segments come from the longest path (the first one of maximal length). Paths shorter
        // than it end the walk by failing the StartsWith tests.
        List<string> SeparatedPath = Paths
            .First(str => str.Length == Paths.Max(st2 => st2.Length))
            .Split(new string[] { Separator }, StringSplitOptions.RemoveEmptyEntries)
            .ToList();

        foreach (string PathSegment in SeparatedPath.AsEnumerable())
        {
            if (CommonPath.Length == 0 && Paths.All(str => str.StartsWith(PathSegment + Separator)))
            {
                CommonPath = PathSegment;
            }
            else if (Paths.All(str => str.StartsWith(CommonPath + Separator + PathSegment + Separator)))
            {
                CommonPath += Separator + PathSegment;
            }
            else
            {
                // Each test includes the trailing separator, so C:\src is not counted as shared
                // with C:\src2\y.cs. Only whole segments are kept.
                break;
            }
        }

        // The paths were compared in backslash form; Unix paths get their slashes back.
        if (files.First().StartsWith("/")) CommonPath = CommonPath.Replace(Separator, "/");
        return CommonPath;
    }

    /// <summary>
    /// Looks up a parent node by id in the result's Parents map and gives null when the id is
    /// absent.
    /// </summary>
    NodeBaseProxy GetParentFromResult(CCQueryResult queryResult, int id)
    {
        if (queryResult.Parents.ContainsKey(id))
            return queryResult.Parents[id];
        return null;
    }


    /// <summary>
    /// Returns the node that a row or grouping row is nested under, or null for a top-level row.
    /// Folder grouping needs a non-empty common root and a file path. It puts elements under their
    /// file, files under their folder, and relative folders under the common-root folder. File
    /// grouping puts elements under their file. Otherwise the parent chain of the result is walked.
    /// Virtual folders and files are cached by path, so each path gives one grouping node per
    /// rebuild; UpdateTreeDataGrid clears both caches before it starts.
    /// </summary>
    NodeBaseProxy GetParent(CCQueryResult queryResult, object child, string commonRoot = "")
    {
        if (child is NodeBaseProxy node)
        {
            if (m_IsFolderChecked && commonRoot != "" && node.FilePath != null)
            {
                // A folder that is not relative is the common-root folder itself, so it is top
                // level.
                if (child is VirtualFolderElement folderElement && folderElement.IsRelative == false)
                    return null;

                // A relative folder is attached directly to the common-root folder, which is
                // created when first needed. Relative folders are not chained to each other: a\b
                // and a both sit under the root.
                if (child is VirtualFolderElement childFolder)
                {
                    VirtualFolderElement parentFolder;
                    if (virtualFolders.ContainsKey(commonRoot))
                        parentFolder = virtualFolders[commonRoot];
                    else
                    {
                        parentFolder = new VirtualFolderElement(commonRoot);
                        parentFolder.Parent = null;
                        virtualFolders[commonRoot] = parentFolder;
                    }
                    childFolder.Parent = parentFolder;
                    return parentFolder;
                }

                if (child is VirtualFileElement vfile)
                {
                    var file = vfile.FilePath;
                    if (file == "" || file == null) return null;
                    if (file.Contains(commonRoot))
                    {
                        // With root C:\src, the file C:\src\a\x.cs becomes a\x.cs after the root
                        // and its separator are removed, so its folder key is a and the folder is
                        // marked relative. C:\src\y.cs has an empty directory, so it goes under
                        // the folder keyed C:\src, which is not relative. A file whose path does
                        // not contain the root is top level.
                        var folderPath = Path.GetDirectoryName(file.Substring(commonRoot.Length + 1));

                        if (folderPath.Trim() == "") folderPath = commonRoot;
                        if (virtualFolders.ContainsKey(folderPath))
                        {
                            var vf = virtualFolders[folderPath];
                            vfile.Parent = vf;
                            return vf;
                        }
                        else
                        {
                            var vf = new VirtualFolderElement(folderPath);
                            if (folderPath != commonRoot)
                                vf.IsRelative = true;

                            virtualFolders[folderPath] = vf;
                            vfile.Parent = vf;
                            return vf;
                        }
                    }
                    else return null;
                }

                // Any other element goes under the virtual file for its own path. An element with
                // an empty path is top level.
                var filePath = node.FilePath;
                if (string.IsNullOrEmpty(filePath)) return null;

                if (!virtualFiles.TryGetValue(filePath, out var fileElement))
                {
                    fileElement = new VirtualFileElement(filePath);
                    virtualFiles[filePath] = fileElement;
                }

                return fileElement;
            }
            // Under file grouping alone, elements go under their file and files are top level. A
            // node without a path falls through to the parent-chain walk below.
            if (m_IsFileChecked && !string.IsNullOrEmpty(node.FilePath))
            {
                if (child is VirtualFileElement) return null;

                var file = node.FilePath;
                if (!virtualFiles.TryGetValue(file, out var vf))
                {
                    vf = new VirtualFileElement(file);
                    virtualFiles[file] = vf;
                }

                return vf;
            }

            // Parents are looked up in the result being shown, which becomes currentResult only
            // once its grid is built.
            var ancestor = GetParentFromResult(queryResult,node.ParentId);

            while (ancestor != null)
            {
                // Walks up the parent chain and returns the first ancestor that is kept as a
                // grouping level. Namespaces and modules are kept only when namespace grouping is
                // on, type definitions only when type grouping is on, and projects only when
                // project grouping is on. Solutions are always skipped and issue kinds are always
                // kept. Kinds are tested by their bits, as the provider sends combined kinds
                // (TypePublicClass, ProjectAssembly); an ancestor of no such kind is skipped.
                if (!(((ancestor.KindOfNode & NodeKind.Namespace) == 0 || m_IsNamespaceChecked == false)
                    && ((ancestor.KindOfNode & NodeKind.Module) == 0 || m_IsNamespaceChecked == false)
                    && ((ancestor.KindOfNode & NodeKind.Type) == 0 || m_IsTypeChecked == false)
                    && ((ancestor.KindOfNode & NodeKind.Project) == 0 || m_IsProjectChecked == false)
                    && (ancestor.KindOfNode & NodeKind.Solution) == 0)
                    || (ancestor.KindOfNode & NodeKind.IssueKinds) != 0)
                {

                    // A solution ancestor with every grouping off passes the namespace, module,
                    // type and project tests but fails the solution test, so the negated
                    // conjunction is true and the solution is returned. An ancestor with the Type
                    // bit while type grouping is off passes all five tests, and the walk moves on
                    // to its parent.
                    return ancestor;
                }

                // Each step reads the next ancestor from the same result's Parents map. A missing
                // id ends the walk with null, which makes the element top level.
                ancestor = GetParentFromResult(queryResult, ancestor.ParentId);
                if (ancestor == null) return null;
            }
        }
        return null;
    }

    /// <summary>
    /// Shows the busy overlay. UpdateLayout runs a layout pass at once instead of waiting for the
    /// next one. UpdateTreeDataGrid and UpdateWithQuery hide the overlay again.
    /// </summary>
    public void ShowSpinner()
    {
        Spinner.IsActive = true;
        SpinnerBorder.IsVisible = true;

        Spinner.InvalidateVisual();
        SpinnerBorder.InvalidateVisual();

        Spinner.UpdateLayout();
        SpinnerBorder.UpdateLayout();
    }

    public void HideSpinner()
    {
        Spinner.IsActive = false;
        SpinnerBorder.IsVisible = false;

        Spinner.InvalidateVisual();
        SpinnerBorder.InvalidateVisual();
    }

    /// <summary>
    /// Hides the folder and file grouping checkboxes, the custom dropdown, the metrics checkbox and
    /// the export buttons.
    /// </summary>
    public void HideExtraToolbarButtons()
    {
        FolderCheck.IsVisible = false;
        FileCheck.IsVisible = false;
        CustomDropDown.IsVisible = false;
        MetricsCheck.IsVisible = false;
        ExportButtons.IsVisible = false;

    }

    /// <summary>
    /// Runs a new query from page 1 in the query's own order (-1), ascending, with
    /// ByFileAndNamespace grouping. The page size comes from the settings, or is 100 rows when no
    /// main window is set. The result is posted to the UI thread before the grid is touched. A
    /// result with errors leaves the grid empty, because Clean ran first, and only the spinner is
    /// hidden.
    /// </summary>
    public async void UpdateWithQuery(string query)
    {
        Clean();
        ScopeDropDown.IsVisible = true;
        ShowSpinner();
        int pagesize = 100;
        if (m_MainWindow != null)
            pagesize = m_MainWindow.ConfigSettings.ProjectParserSettings.RowsPerPage;

        CCApplication.GetInstance().PlatformProxy.ExecuteQuery(query, m_Scope, 1, -1, pagesize, true, GroupingMode.ByFileAndNamespace, result => Avalonia.Threading.Dispatcher.UIThread.Post(() =>
        {
            if (result.Errors == null)
            {
                UpdateTreeDataGrid(result, true);
                ExpandAll();
            }
            HideSpinner();
        }));
    }

    /// <summary>
    /// Runs the same first-page query, then tells the caller whether any row came back: true for
    /// one or more rows, false for none. The callback here is not posted to the UI thread, and
    /// m_MainWindow must be set to read the page size.
    /// </summary>
    public async void UpdateWithQuery(string query, Action<bool> action)
    {
        Clean();
        ScopeDropDown.IsVisible = true;
        ShowSpinner();

        var xDataProvider = CCApplication.GetInstance().PlatformProxy;
        xDataProvider.ExecuteQuery(query, m_Scope, 1, -1, m_MainWindow.ConfigSettings.ProjectParserSettings.RowsPerPage, true, GroupingMode.ByFileAndNamespace, result =>
        {
            if (result.Errors == null)
            {
                UpdateTreeDataGrid(result, true);
                ExpandAll();
            }
            HideSpinner();
            if (result.Rows.Count != 0 )
            {
                action?.Invoke(true);
            }
            else
            {
                action?.Invoke(false);
            }
        });
    }   

    /// <summary>
    /// Shows a given set of nodes as a one-column result that has no query. The header counts the
    /// nodes: three nodes whose element type is Method give "3 Methods", and one gives "1 Method".
    /// A non-empty columnName replaces this header. An empty set only clears the grid.
    /// </summary>
    public void UpdateTreeDataGridFromNodes(IEnumerable<NodeBaseProxy> ccObjects, string columnName = "")
    {
        Clean();
        m_currentDescription = "";
        m_currentQuery = "";
        if (ccObjects.Count() > 0)
        {
            CCQueryResult queryResult = new CCQueryResult();
            if (columnName == "")
                queryResult.Columns.Add(ccObjects.Count() + " " + ccObjects.First().GetElementType() + ((ccObjects.Count() > 1) ? "s" : ""));
            else
                queryResult.Columns.Add(columnName);
            foreach(var cc in ccObjects)
            {
                var rowresult = new CCQueryRowResult();
                rowresult.NodeProxy = cc;
                queryResult.Rows.Add(rowresult);
            }
            UpdateTreeDataGrid(queryResult, true);
        }
    }

    public void UpdateTreeDataGridFromIssues(IEnumerable<IXIssue> issues, String description = "")
    {
    }

    /// <summary>
    /// Gives the text of the element column: the node name, else the value of the first number
    /// column (a metric-only row holding 42 shows "42"), else "".
    /// </summary>
    string GetElementLabel(CCQueryRowResult element)
    {
        if (element.NodeProxy != null)
            return element.NodeProxy.Name;
        if (element.NumberColumns.Count > 0)
            return element.NumberColumns.First().Value.ToString();
        return "";
    }

    /// <summary>
    /// Detaches the source so the grid shows nothing until the next rebuild.
    /// </summary>
    public void Clean()
    {
        treeDataGrid.Source = null;
        treeDataGrid.InvalidateVisual();
    }

    /// <summary>
    /// Opens a GridWindow listing the nodes inside the main window's modal overlay rather than as a
    /// separate window. Both named elements must exist in the main view; if either is missing, a
    /// debug message is written and nothing is shown. Closing the window hides the overlay and
    /// empties the presenter.
    /// </summary>
    public void ShowListWindow(IEnumerable<NodeBaseProxy> list)
    {
        GridWindow window = new GridWindow(m_MainWindow);

        window.UpdateGrid(list);

        var modalOverlay = m_MainWindow.FindControl<Grid>("ModalOverlay");
        var modalPresenter = m_MainWindow.FindControl<ContentControl>("ModalContentPresenter");

        if (modalOverlay == null || modalPresenter == null)
        {
            System.Diagnostics.Debug.WriteLine("[GUI Error] Modal overlay container elements are missing from MainView.");
            return;
        }

        window.CloseRequested += () =>
        {
            modalOverlay.IsVisible = false;
            modalPresenter.Content = null;
        };

        modalPresenter.Content = window;
        modalOverlay.IsVisible = true;
    }
    /// <summary>
    /// Handles clicks on the count cells of list columns, whose Tag holds the node list. An empty
    /// list opens nothing.
    /// </summary>
    void OnButtonClick(object sender, RoutedEventArgs e)
    {
        if (sender is TextBlock button && button.Tag is IList list)
        {
            List<NodeBaseProxy> nodes = button.Tag as List<NodeBaseProxy>;
            
            if (nodes.Count > 0)
                ShowListWindow(nodes);
        }
    }


    /// <summary>
    /// The code-insight and prompt handlers read the element or row from the sender's Tag and pass
    /// it to the main window.
    /// </summary>
    void OnCodeInsightClick(object sender, RoutedEventArgs e)
    {
        var button = sender as TextBlock;
        if (button != null && button.Tag is NodeBaseProxy node)
        {
            m_MainWindow.ShowInCodeInsight(node.Id);
        }
    }

    void OnDocumentPromptClick(object sender, RoutedEventArgs e)
    {
        var button = sender as TextBlock;
        if (button != null && button.Tag is CCQueryRowResult node)
        {
            m_MainWindow.ShowDocumentPrompt(node);
        }
    }

    void OnPromptClick(object sender, RoutedEventArgs e)
    {
        var button = sender as TextBlock;
        if (button != null && button.Tag is CCQueryRowResult node)
        {
            m_MainWindow.ShowIssuePrompt(node);
        }
    }

    /// <summary>
    /// Decides how a column is drawn by scanning rows until one has a value of a known kind at that
    /// index. A list makes it "list", a string A to E makes it "debt", and a number makes it
    /// "number". Column 0 is always text, and so is a column holding only other strings. A first
    /// matching row with "C" at index 3 makes column 3 a debt column.
    /// </summary>
    string GetColumnKind(CCQueryResult queryResult, int index)
    {

        if (index == 0)
            return "text";

        foreach (var r in queryResult.Rows)
        {
             if (r.ListColumns != null && r.ListColumns.ContainsKey(index))
                return "list";
            if (r.StringColumns != null && r.StringColumns.ContainsKey(index) && (r.StringColumns[index] == "A" || r.StringColumns[index] == "B" || r.StringColumns[index] == "C" || r.StringColumns[index] == "D" || r.StringColumns[index] == "E"))                return "debt";
            if (r.NumberColumns != null && r.NumberColumns.ContainsKey(index))
                return "number";

        }

        return "text";
    }
    public int FirstColumnWidth 
    {
        get => m_FirstColumnWidth;
        set => m_FirstColumnWidth = value;
    }
    /// <summary>
    /// Adds up the first hour figure and the first minute figure in a text. "2h 30min" gives 150
    /// and "45min" gives 45. Empty, blank or unmatched text gives 0, and a figure too large to
    /// parse as int is ignored.
    /// </summary>
    int ParseTimeStringToMinutes(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return 0;

        int totalMinutes = 0;

        // Cherche des patterns comme "1h", "5min", etc.
        var hourMatch = Regex.Match(value, @"(\d+)h");
        var minuteMatch = Regex.Match(value, @"(\d+)min");

        if (hourMatch.Success && int.TryParse(hourMatch.Groups[1].Value, out int hours))
            totalMinutes += hours * 60;

        if (minuteMatch.Success && int.TryParse(minuteMatch.Groups[1].Value, out int minutes))
            totalMinutes += minutes;

        return totalMinutes;
    }

    /// <summary>
    /// Reads a cell by index, trying string columns, then number columns, then list columns, so an
    /// index found in more than one map shows its string. At index 0, when no value is stored, the
    /// element label is used instead.
    /// </summary>
    public object GetColumnValue(CCQueryRowResult row, int index)
    {
        if (row.StringColumns.ContainsKey(index))
            return row.StringColumns[index];
        if (row.NumberColumns.ContainsKey(index))
            return row.NumberColumns[index];
        if (row.ListColumns.ContainsKey(index))
            return row.ListColumns[index];
        if (index == 0) return GetElementLabel(row); // column 0 is the row's element, not a cell
        return "";
    }

    /// <summary>
    /// Builds a header made of the column name and an arrow. For a new result the arrow is
    /// registered under the index, replacing any earlier one. When the same result is rebuilt for
    /// paging or sorting, the arrow copies the text of the registered arrow, so ▲ or ▼ carries over
    /// to the new header.
    /// </summary>
    StackPanel CreateSortableHeader(string columnName, int columnIndex, bool isNewResult)
    {
        var headerPanel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            VerticalAlignment = VerticalAlignment.Stretch,
            HorizontalAlignment= HorizontalAlignment.Stretch,
            Background = Brushes.Transparent,
            Spacing = 4
        };


        var texte = new TextBlock { Text = columnName };

        var arrow = new TextBlock
        {
            Text = "",
            FontSize = 12,
            VerticalAlignment = VerticalAlignment.Bottom,
            Padding = new Thickness(0,0,3,0)
        };

        if (isNewResult)
            _columnArrows[columnIndex] = arrow;

        headerPanel.Children.Add(texte);
        headerPanel.Children.Add(arrow);

        if (_columnArrows.ContainsKey(columnIndex))
            arrow.Text = _columnArrows[columnIndex].Text;

        return headerPanel;
    }

    /// <summary>
    /// A press anywhere on the header re-queries the current page, sorted on the server by this
    /// column; handledEventsToo also catches presses already marked handled. A column other than
    /// the last sorted one starts ascending. Clicking the same column flips its stored direction:
    /// ascending, descending, ascending. An index above 100 is sent less 100, so 105 is sent as 5.
    /// UpdateColumnSortState runs only after the result arrives.
    /// </summary>
    void AttachSortHandler(StackPanel headerPanel, int columnIndex, Func<CCQueryRowResult, CCQueryRowResult, int> compareFunc)
    {

        headerPanel.AddHandler(InputElement.PointerPressedEvent, async (s, e) =>
        {
            ShowSpinner();
            var ascending = true;
            var sorted = columnIndex;

            if (columnIndex != _lastSortedColumnIndex)
            {
                ascending = true;
            }
            else if (_columnSortDirections.TryGetValue(columnIndex, out bool previousDirection))
            {
                ascending = !previousDirection;
            }
            var xDataProvider = CCApplication.GetInstance().PlatformProxy;

            int Index = columnIndex;
            if (Index > 100) Index -= 100;

            
            xDataProvider.ExecuteQuery(m_currentQuery, m_Scope, m_CurrentPage, Index, m_MainWindow.ConfigSettings.ProjectParserSettings.RowsPerPage, ascending, GetGroupingMode(), result =>
            {
                UpdateTreeDataGrid(result, false);
                UpdateColumnSortState(columnIndex, ascending);
                ExpandAll();

            });
        }, handledEventsToo: true);

    }

    /// <summary>
    /// Records the direction of the sorted column and shows its arrow (▲ ascending, ▼
    /// descending); the other columns lose theirs.
    /// </summary>
    private void UpdateColumnSortState(int columnIndex, bool ascending)
    {
        _columnSortDirections[columnIndex] = ascending;
        _lastSortedColumnIndex = columnIndex;
        foreach (var item in _columnArrows)
            item.Value.Text = item.Key == columnIndex ? ascending ? "▲" : "▼" : "";
    }
    /// <summary>
    /// Gives the caller the ids of every non-grouping row of the query. When the current page is
    /// full, more pages may exist, so the query is run again as one page of up to 100000 rows (sort
    /// index 0, ascending) and the ids come from that. Otherwise the rows on screen are used. With
    /// no result yet, an empty list is passed at once.
    /// </summary>
    public void GetAllResultNodes(Action<List<int>> action)
    {
        List<int> nodes = new List<int>();
        if (currentResult == null)
        {
            action?.Invoke(nodes);
            return;
        }
        if (currentResult.Rows.Count ==  m_MainWindow.ConfigSettings.ProjectParserSettings.RowsPerPage)
        {
            CCApplication.GetInstance().PlatformProxy.ExecuteQuery(m_currentQuery, m_Scope, 1, 0, 100000, true, GetGroupingMode(), result => 
            {
                foreach (CCQueryRowResult row in result.Rows)
                {
                    if (row.IsParent == false)
                        nodes.Add(row.NodeProxy.Id);
                }
                action?.Invoke(nodes);
            });

        }
        else
        {
            foreach (CCQueryRowResult row in currentResult.Rows)
            {
                if (row.IsParent == false)
                    nodes.Add(row.NodeProxy.Id);
            }
            action?.Invoke(nodes);
        }
    }

    /// <summary>
    /// An issue row takes its icon from the text of its Severity column, and one without that
    /// column gets the high-severity icon. Other nodes get the icon for their kind, and rows
    /// without a node get the metric icon. The issue test compares the kind for equality with
    /// Issues; it does not test a bit as GetParent does.
    /// </summary>
    IImage GetIconForRow(CCQueryRowResult row, List<string> columns)
    {
        var node = row.GetRootNode();
        if (node != null)
        {
            if (node.KindOfNode == NodeKind.Issues) // issue
            {
                var index = columns.IndexOf("Severity");
                if (index >= 0 && row.StringColumns.ContainsKey(index))
                {
                    var text = row.StringColumns[index]?.ToString() ?? string.Empty;
                    return BitmapManager.GetBitmapForSeverity(text);
                }
                else
                {
                    return BitmapManager.Severity_High;
                }
            }
            else
                return BitmapManager.GetBitmap(node.KindOfNode);
        }
        else
            return BitmapManager.Metric;
        
    }

    /// <summary>
    /// File and folder grouping need file paths. If such grouping is on and the result is not
    /// marked complete, the paths are fetched from the proxy by node id and written onto each row's
    /// NodeProxy before action runs. Rows whose id is missing from the reply keep their FilePath.
    /// In every other case action runs at once.
    /// </summary>
    void CheckResultCompletness(CCQueryResult queryResult, Action action)
    {
        if (m_IsFolderChecked || m_IsFileChecked)
        {
            if (!queryResult.IsCompleted)
            {
                List<int> nodes = new List<int>();
                foreach (var row in queryResult.Rows)
                {
                    // Metric-only rows have no NodeProxy and are skipped.
                    if (row.NodeProxy != null)
                        nodes.Add(row.NodeProxy.Id);
                }

                CCApplication.GetInstance().PlatformProxy.GetNodesPaths(nodes, paths =>
                {
                    foreach (var row in queryResult.Rows)
                    {
                        if (row.NodeProxy != null && paths.ContainsKey(row.NodeProxy.Id))
                        {
                            row.NodeProxy.FilePath = paths[row.NodeProxy.Id];
                        }
                    }
                    action.Invoke();
                });
                
            }
            else
            {
                action.Invoke();
            }
        }
        else
        {
            action.Invoke();
        }
    }

    /// <summary>
    /// Marks the element text: added nodes are bold, changed ones underlined and removed ones
    /// struck through. A node that is both changed and removed shows only the strike-through, which
    /// is set last.
    /// </summary>
    TextBlock CreateElementTextBlock(CCQueryRowResult row)
    {
        TextBlock textBlock = new TextBlock
        {
            Text = GetElementLabel(row),
            FontSize = 14,
            VerticalAlignment = VerticalAlignment.Center
        };
        
        
        var node = row.NodeProxy;
        if (node != null)
        {
            if (node.IsAdded) textBlock.FontWeight = FontWeight.Bold;
            if (node.IsChanged) textBlock.TextDecorations = TextDecorations.Underline;
            if (node.IsRemoved) textBlock.TextDecorations = TextDecorations.Strikethrough;
        }
        
        return textBlock;
    }

    /// <summary>
    /// Rebuilds the grid from a result; a null result does nothing and leaves the spinner as it is.
    /// Everything runs inside the CheckResultCompletness callback, so under file or folder grouping
    /// the build waits for the paths. isNewResult true, as the query and regrouping calls pass,
    /// drops the arrows and the last sorted column; paging and sorting pass false and keep them.
    /// Groups, labels and the virtual folder and file caches are reset on every build.
    /// </summary>
    public async void UpdateTreeDataGrid(CCQueryResult queryResult, bool isNewResult, string currentQuery = "", string description = "")
    {
        var isDark = Application.Current?.ActualThemeVariant == Avalonia.Styling.ThemeVariant.Dark;
        if (queryResult != null)
        {
            CheckResultCompletness(queryResult, () =>
            {
                
                
                if (isNewResult)
                {
                    _columnArrows.Clear();
                    _lastSortedColumnIndex = null;

                }

                _rowGroups.Clear();
                _groupLabels.Clear();

                // The query and its page are kept for paging, sorting and exporting (pagination shows
                // for more than one page, as "2/5").
                m_currentQuery = queryResult.Query;
                m_NbPages = queryResult.PageCount;
                m_CurrentPage = queryResult.CurrentPage;
                Pagination.IsVisible = m_NbPages > 1;
                PaginationText.Text = m_CurrentPage + "/" + m_NbPages;

                m_currentDescription = description;
                virtualFolders.Clear();
                virtualFiles.Clear();

                var columns = queryResult.Columns;
                var columnDefinitions = new List<IColumn<CCQueryRowResult>>();
                
                for (int i = 0; i < columns.Count; i++)
                {
                    int columnIndex = i; // Closure fix

                    string columnName = columns[columnIndex];

                    // Header with sort support
                    Func<CCQueryRowResult, CCQueryRowResult, int> compareFunc =
                        (x, y) =>
                        {
                            // Numbers 3 and 12 compare natively, so 3 comes first. The string "12"
                            // and the number 3 compare as text, so "12" sorts before "3".
                            var xValue = GetColumnValue(x, columnIndex);
                            var yValue = GetColumnValue(y, columnIndex);

                            // Values of the same comparable type compare natively. Mixed or
                            // non-comparable values fall back to an ordinal comparison of their
                            // text, including comparable values of different types, such as a
                            // string and a number.
                            if (xValue is IComparable comparableX && yValue is IComparable comparableY && xValue.GetType() == yValue.GetType())
                                return comparableX.CompareTo(comparableY);

                            return string.Compare(xValue?.ToString(), yValue?.ToString(), StringComparison.Ordinal);
                        };

                    // The sort handler is attached to this first panel. compareFunc feeds the
                    // CompareAscending and CompareDescending options of every column kind below;
                    // descending swaps the arguments.
                    StackPanel headerPanel = CreateSortableHeader(columnName, columnIndex, isNewResult);
                    AttachSortHandler(headerPanel, columnIndex, compareFunc);

                    IColumn<CCQueryRowResult> columnDef;

                    // Text and number columns are built the same way and both show the value as
                    // text. List and debt columns use cell templates.
                    switch (GetColumnKind(queryResult, columnIndex))
                    {
                        case "text":
                            columnDef = new TextColumn<CCQueryRowResult, string>(
                                header: headerPanel,
                                getter: row => Convert.ToString(GetColumnValue(row, columnIndex)) ?? string.Empty,
                                options: new TextColumnOptions<CCQueryRowResult>
                                {
                                    CompareAscending = (x, y) => compareFunc(x, y),
                                    CompareDescending = (x, y) => compareFunc(y, x)
                                }
                            );
                            break;

                        case "number":
                            columnDef = new TextColumn<CCQueryRowResult, string>(
                                header: headerPanel,
                                getter: row => Convert.ToString(GetColumnValue(row, columnIndex)) ?? string.Empty,
                                options: new TextColumnOptions<CCQueryRowResult>
                                {
                                    CompareAscending = (x, y) => compareFunc(x, y),
                                    CompareDescending = (x, y) => compareFunc(y, x),
                                }
                            );
                            break;

                        case "list":
                            // Replaces the header with one whose arrow is registered under the
                            // index plus 10000, so column 2 uses key 10002.
                            headerPanel = CreateSortableHeader(columnName, columnIndex + 10000, isNewResult);
                            columnDef = new TemplateColumn<CCQueryRowResult>(
                                header: headerPanel,
                                cellTemplate: new FuncDataTemplate<CCQueryRowResult>((item, _) =>
                                {
                                    // The cell shows the list's count. An empty or missing list
                                    // shows an empty cell with no click handler, and an exception
                                    // while reading the list also leaves the count at 0.
                                    var list = new List<NodeBaseProxy> {};
                                    int qt = 0;
                                    try
                                    {
                                        if (item.ListColumns != null && item.ListColumns.ContainsKey(columnIndex))
                                        {
                                            list = item.ListColumns[columnIndex];
                                            qt = list.Count();
                                        }
                                    }
                                    catch
                                    {

                                    }
                                    if (qt == 0)
                                    {
                                        return new TextBlock
                                        {
                                            Text = "",
                                            Tag = list
                                        };
                                    }
                                    var button = new TextBlock
                                    {
                                        Text = $"{qt}",
                                        Tag = list
                                    };
                                    button.PointerReleased += OnButtonClick;
                                    return button;
                                }),
                                options: new TemplateColumnOptions<CCQueryRowResult>
                                {
                                    CompareAscending = (x, y) => compareFunc(x, y),
                                    CompareDescending = (x, y) => compareFunc(y, x)
                                }
                            );
                            break;
                        case "debt":
                            headerPanel = CreateSortableHeader(columnName, columnIndex + 10000, isNewResult);
                            columnDef = new TemplateColumn<CCQueryRowResult>(
                                header: headerPanel,
                                cellTemplate: new FuncDataTemplate<CCQueryRowResult>((item, _) =>
                                {
                                    // Colours the letter by rating, matched without regard to
                                    // case: a green, b pink, c yellow, d orange, e red, taken from
                                    // this control's resources. Any other text is gray.
                                    var textblock = new TextBlock
                                    {
                                        Text = $"{GetColumnValue(item, columnIndex)}"
                                    };
                                    var css = textblock.Text!.ToString()!.ToLower();
                                    IBrush color = Brushes.Gray;

                                    if (css == "a") color = this.FindResource("RatingBarGreen") as IBrush;
                                    if (css == "b") color = this.FindResource("RatingBarPink") as IBrush;
                                    if (css == "c") color = this.FindResource("RatingBarYellow") as IBrush;
                                    if (css == "d") color = this.FindResource("RatingBarOrange") as IBrush;
                                    if (css == "e") color = this.FindResource("RatingBarRed") as IBrush;

                                    textblock.Foreground = color;
                                    textblock.FontSize = 15;
                                    textblock.FontWeight = FontWeight.Bold;
                                    return textblock;
                                }),
                                options: new TemplateColumnOptions<CCQueryRowResult>
                                {
                                    CompareAscending = (x, y) => compareFunc(x, y),
                                    CompareDescending = (x, y) => compareFunc(y, x)
                                }
                            );
                            break;
                        default:
                            columnDef = new TemplateColumn<CCQueryRowResult>(header: headerPanel,
                                cellTemplate: new FuncDataTemplate<CCQueryRowResult>((item, _) =>
                                {
                                    var textblock = new TextBlock
                                    {
                                        Text = $"{GetColumnValue(item, columnIndex)}"
                                    };
                                    textblock.InvalidateVisual();
                                    return textblock;
                                }),
                                options: new TemplateColumnOptions<CCQueryRowResult>
                                {
                                    CompareAscending = (x, y) => compareFunc(x, y),
                                    CompareDescending = (x, y) => compareFunc(y, x)
                                }
                            );
                            break;
                    }

                    // The first column expands a row into its children (the hierarchical source needs one).
                    if (columnIndex == 0) columnDef = new HierarchicalExpanderColumn<CCQueryRowResult>(columnDef, row => row.Children);
                    columnDefinitions.Add(columnDef);
                }

                // Each row goes under its grouping row (GetParent: its project, namespace or type,
                // or its file and folder), made once per parent and nested in turn under its own.
                var rootRows = new List<CCQueryRowResult>();
                var parentRows = new Dictionary<NodeBaseProxy, CCQueryRowResult>(ReferenceEqualityComparer.Instance); // file and folder rows all have id 0
                // The common root is computed only for folder grouping. When it is empty (no
                // paths, or a single file no longer on disk), GetParent skips the folder branch
                // and falls back to file grouping or the parent chain.
                var commonRoot = m_IsFolderChecked ? FindCommonPath("\\", queryResult.Rows) : "";
                foreach (var row in queryResult.Rows)
                {
                    var child = row;
                    // With namespace grouping, take rows M1 and M2 in namespace N. M1 creates N's
                    // grouping row and adds itself under it; when GetParent of N returns null, N's
                    // row becomes a root. M2 finds N's row already known, adds itself and stops,
                    // so the row is not added to the roots twice. Rows with no parent, and every
                    // row of a single-scalar result, are roots.
                    var parent = queryResult.IsSingleScalar || row.GetRootNode() == null ? null : GetParent(queryResult, row.GetRootNode(), commonRoot);
                    while (parent != null)
                    {
                        bool known = parentRows.TryGetValue(parent, out var parentRow);
                        if (!known)
                            parentRows[parent] = parentRow = new CCQueryRowResult { NodeProxy = parent, IsParent = true };
                        parentRow.Children.Add(child);
                        if (known) break;
                        child = parentRow;
                        parent = GetParent(queryResult, parent, commonRoot);
                    }
                    if (parent == null) rootRows.Add(child);
                }

                // The source holds only the root rows; their children are reached through the
                // expander column.
                var treeGridSource = new HierarchicalTreeDataGridSource<CCQueryRowResult>(rootRows);
                foreach (var column in columnDefinitions)
                    treeGridSource.Columns.Add(column);

                // A result without columns (no row matched) leaves the grid empty.
                treeDataGrid.Source = columnDefinitions.Count > 0 ? treeGridSource : null;
                // currentResult is set only once the grid is built, so the grouping checkboxes
                // rebuild from the last result actually shown.
                currentResult = queryResult;


                treeDataGrid.InvalidateVisual();
                
                HideSpinner();

            });

        }
    }
    
}
