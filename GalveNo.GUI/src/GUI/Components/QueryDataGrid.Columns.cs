using System;
using System.Collections.Generic;
using System.Linq;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Models.TreeDataGrid;
using Avalonia.Controls.Templates;
using Avalonia.Threading;
using Avalonia.Data.Converters;
using Avalonia.Input;

using GalveNo.API;
using GalveNo.API.CodeModel;
using GalveNo.API.Query;
using GalveNo.Helpers;
using GalveNo.CodeModel;


namespace GalveNo.GUI.Components
{
    public partial class QueryDataGrid : UserControl
    {
        /// <summary>
        /// This converter maps true to the parent-row colour and any other value to transparent. It
        /// is one-way only.
        /// </summary>
        public class IsParentToBackgroundConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return value is true ? (object)ColorsManager.QueryGridParentRowColor : Avalonia.Media.Brushes.Transparent;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
        }

#if false // built in QueryDataGrid.Results.axaml.cs
        private void AttachSortHandler(StackPanel headerPanel, int columnIndex, Func<CCQueryRowResult, CCQueryRowResult, int> compareFunc)
        {
            headerPanel.PointerPressed += (_, __) =>
            {
                // This does nothing when the grid has no hierarchical source, for example after an
                // empty result cleared it.
                if (treeDataGrid.Source is not HierarchicalTreeDataGridSource<CCQueryRowResult> source)
                {
                    return;
                }

                // 确定下一次排序方向
                bool ascending = true;
                // Clicking the same column again flips its stored direction, while a new column
                // always starts ascending. With no stored direction, the order stays ascending.
                if (_lastSortedColumnIndex == columnIndex)
                {
                    // 如果是同一列再次点击，则切换排序方向
                    if (_columnSortDirections.TryGetValue(columnIndex, out bool currentDirection))
                    {
                        ascending = !currentDirection;
                    }
                }
                else
                {
                    // 如果是新列，重置所有列的状态
                    ascending = true;
                    foreach (var item in _columnArrows)
                    {
                        item.Value.Text = "";
                    }
                }

                _columnSortDirections[columnIndex] = ascending;
                _lastSortedColumnIndex = columnIndex;

                // With more than one page, only the loaded page is in memory, so sorting it
                // locally would not order the whole result. The query is run again from page 1
                // with this column and direction instead.
                if (m_NbPages > 1)
                {
                    CCApplication.GetInstance().PlatformProxy.ExecuteQuery(m_currentQuery, m_Scope, 1, m_MainWindow.ConfigSettings.ProjectParserSettings.RowsPerPage, columnIndex, ascending, GetGroupingMode(), delegate (CCQueryResult result)
                    {
                        UpdateTreeDataGrid(result, false, "", "");
                        ExpandAll();
                    });
                }
                else
                {
                    // 直接使用数据源的Sort方法进行排序
                    source.Sort(
                        (a, b) => ascending ? compareFunc(a, b) : compareFunc(b, a)
                    );
                }

                // 更新所有列的排序指示箭头
                foreach (var item in _columnArrows)
                {
                    int colIndex = item.Key;
                    TextBlock arrowBlock = item.Value;
                    // Only the clicked column shows an arrow: ▲ for ascending and ▼ for
                    // descending.
                    arrowBlock.Text = colIndex == columnIndex ? ascending ? "▲" : "▼" : "";
                }

                // 强制刷新DataGrid
                this.treeDataGrid.InvalidateVisual();
            };
        }
#endif

#if false // an earlier version of UpdateTreeDataGrid (QueryDataGrid.Results.axaml.cs), which the callers use; nothing calls this one
        /// <summary>
        /// This rebuilds the grid from a query result: it clears it for an empty result, otherwise
        /// it builds a hierarchical source with typed columns, expands everything and selects the
        /// first row.
        /// </summary>
        private void UpdateWithQuery(CCQueryResult queryResult, bool isNewResult = true, string description = "")
        {
            // The theme is read once here and captured by every cell template. A theme change does
            // not recolour these cells until the grid is rebuilt.
            bool isDark = MainWindow.instance.IsDark;
            this.ScopeDropDown.IsVisible = true;
            // Even with no rows, the query and paging state are recorded so that later paging and
            // sorting use this query.
            if (queryResult.Rows.Count == 0)
            {
                m_currentQuery = queryResult.Query;
                this.Pagination.IsVisible = false;
                m_NbPages = queryResult.PageCount;
                m_CurrentPage = queryResult.CurrentPage;
                HideSpinner();
                treeDataGrid.Source = null;

                // The event is posted to the dispatcher at Render priority instead of being raised
                // inline.
                Dispatcher.UIThread.Post(() =>
                {
                    NoElementsFound?.Invoke(this, EventArgs.Empty);
                }, DispatcherPriority.Render);
            }
            else
            {
                var parent = (Panel)treeDataGrid.Parent!;
                var index = parent.Children.IndexOf(treeDataGrid);
                treeDataGrid.Source = null;
                virtualFiles.Clear();
                virtualFolders.Clear();

                m_currentQuery = queryResult.Query;
                this.Pagination.IsVisible = false;
                m_NbPages = queryResult.PageCount;
                m_CurrentPage = queryResult.CurrentPage;

                // Pagination is shown only for more than one page, with text such as "2/5".
                if (queryResult.PageCount > 1)
                {
                    this.Pagination.IsVisible = true;
                    PaginationText.Text = this.m_CurrentPage.ToString() + "/" + queryResult.PageCount;
                }
                if (queryResult != null && queryResult.Columns != null && queryResult.Columns.Count > 0)
                {
                    // 只在新查询结果时清除排序状态
                    if (isNewResult)
                    {
                        _columnSortDirections.Clear();
                        _columnArrows.Clear();
                        // 注意：不要在这里重置_lastSortedColumnIndex，除非确定是完全新的查询
                    }
                    var listToCountConverter = new ListToCountConverter();
                    if (queryResult.Columns.Count == 0)
                    {
                        treeDataGrid.Source = null;
                        return;
                    }
                    this.m_currentDescription = description;

                    var columns = queryResult.Columns;

                    var rows = queryResult.Rows;
                    string commonFolder = "";
                    // The common folder is only computed when folder view is checked, with
                    // backslash as the separator. Otherwise it stays empty.
                    if (m_IsFolderChecked)
                        commonFolder = FindCommonPath("\\", rows);
                    currentResult = queryResult;
                    // Rows are keyed by their root node, so when two rows share a root node the
                    // later row replaces the earlier one.
                    var allNodes = new Dictionary<object, CCQueryRowResult>();

                    // A single scalar result skips tree building and shows its rows flat, exactly
                    // as returned.
                    if (!queryResult.IsSingleScalar)
                        foreach (var node in rows)
                        {
                            NodeBaseProxy? proxyNode = node.GetRootNode();

                            // Rows without a root node are left out of the tree entirely.
                            if (proxyNode == null)
                                continue;
                            else
                                allNodes[proxyNode] = node;

                            var parentNode = GetParent(currentResult, proxyNode, commonFolder);
                            if (parentNode != null)
                            {
                                UpdateParent(parentNode);
                            }
                        }

                    var groupedRows = allNodes.Values
                    .Where(x => x.GetInOrderParent() is not null).GroupBy(x => x.GetRootNode()!).ToDictionary(g => g.Key!, g => g.ToList());

                    List<CCQueryRowResult> rowsView;
                    if (queryResult.IsSingleScalar)
                    {
                        rowsView = rows;
                    }
                    else
                        rowsView = allNodes.Values.Where(x => x.GetInOrderParent() is null).ToList();

                    treeDataGrid.Source = null;

                    var source = new HierarchicalTreeDataGridSource<CCQueryRowResult>(rowsView);

                    // One-column results get a first column 600 wide, and call-sequence results
                    // get 500. The call-sequence rule is checked second, so it wins when both
                    // apply.
                    double firstColumnWidth = m_FirstColumnWidth;
                    if (columns.Count == 1)
                        firstColumnWidth = 600;

                    if (queryResult.KindofMatch == RecordCellType2.ResultMethodCallSequence)
                        firstColumnWidth = 500;

                    foreach (var column in columns.Select((name, index) => new {
                            name,
                            index
                        })
                        )
                    {
                        string columnKind = GetColumnKind(queryResult, column.index);

                        // Column 0 always becomes the expander column, whatever its name, and it
                        // gets no sortable header.
                        if (column.index == 0)
                        {
                            var dataGridColumn = new HierarchicalExpanderColumn<CCQueryRowResult>(
                             new TemplateColumn<CCQueryRowResult>(column.name, new FuncDataTemplate<CCQueryRowResult>((a, _) => new QueryCellView(a, 0, firstColumnWidth, currentResult))),
                             c => c.Children);
                            source.Columns.Add(dataGridColumn);
                        }
                        else if (column.name == "MaintainabilityIndex")
                        {
                            var dataGridColumn = new TemplateColumn<CCQueryRowResult>(column.name,
                            new FuncDataTemplate<CCQueryRowResult>((a, _) => new TextBlock
                            {
                                Text = a.GetLabel(column.index, currentResult),
                                Foreground = a.GetLabelBackLight(column.index, isDark)
                            }, true),
                            null);

                            string headerText = "MI";
                            if (column.name == "Score")
                                headerText = "Score";
                            StackPanel sortableHeader = CreateSortableHeader(headerText, column.index, isNewResult);
                            // The comparer captures this queryResult, so sorting uses the result
                            // the header was built for.
                            AttachSortHandler(sortableHeader, column.index, (a, b) => SortColumn(queryResult, a, b, (int)column.index));
                            dataGridColumn.Header = sortableHeader;
                            source.Columns.Add(dataGridColumn);
                        }
                        else if (column.name == "CodeInsight")
                        {
                            // The Code Insight and AI prompt columns are display-only and have no
                            // sort handler.
                            source.Columns.Add(new TemplateColumn<CCQueryRowResult>("Code Insight",
                                new FuncDataTemplate<CCQueryRowResult>((a, _) => new NodeOrCheckControl(m_MainWindow, a), true)));
                        }
                        else if (column.name == "AIPrompt" || column.name == "AIDocumentPrompt")
                        {
                            source.Columns.Add(new TemplateColumn<CCQueryRowResult>("AI Prompt",
                                new FuncDataTemplate<CCQueryRowResult>((a, _) => new MultiLevelMenu(m_MainWindow, a), true)));
                        }
                        else if (columnKind == "list")
                        {
                            // List columns show the converter's count of the label rather than the
                            // list itself, and they cannot be sorted.
                            source.Columns.Add(new TemplateColumn<CCQueryRowResult>(column.name,
                                 new FuncDataTemplate<CCQueryRowResult>((a, _) => new TextBlock
                                 {
                                     Text = listToCountConverter.Convert(a.GetLabel(column.index, currentResult), typeof(string), null, null).ToString(),
                                     Foreground = a.GetLabelBackLight(column.index, isDark)
                                 }, true)));
                        }
                        else if (columnKind == "debt")
                        {
                            var dataGridColumn = new TemplateColumn<CCQueryRowResult>(column.name,
                                new FuncDataTemplate<CCQueryRowResult>((a, _) => new TextBlock
                                {
                                    Text = a.GetLabel(column.index, currentResult),
                                    Foreground = a.GetLabelBackLight(column.index, isDark)
                                }, true));

                            var headerPanel = CreateSortableHeader(column.name, column.index, isNewResult);
                            AttachSortHandler(headerPanel, column.index, (a, b) => SortColumn(queryResult, a, b, (int)column.index));
                            dataGridColumn.Header = headerPanel;
                            source.Columns.Add(dataGridColumn);
                        }
                        else if (columnKind == "number")
                        {
                            var col = column;
                            var dataGridColumn = new TemplateColumn<CCQueryRowResult>(column.name,
                                new FuncDataTemplate<CCQueryRowResult>((a, _) => new TextBlock
                                {
                                    Text = a.GetLabel(col.index, currentResult),
                                    Foreground = a.GetLabelBackLight(col.index, isDark)
                                }, true)
                            );

                            var headerPanel = CreateSortableHeader(column.name, column.index, isNewResult);
                            AttachSortHandler(headerPanel, column.index, (a, b) => SortColumn(queryResult, a, b, (int)col.index));
                            dataGridColumn.Header = headerPanel;
                            source.Columns.Add(dataGridColumn);
                        }
                        else
                        {
                            var col = column;
                            var dataGridColumn = new TemplateColumn<CCQueryRowResult>(column.name,
                                new FuncDataTemplate<CCQueryRowResult>((a, _) => new TextBlock
                                {
                                    Text = a.GetLabel(col.index, currentResult),
                                    Foreground = a.GetLabelBackLight(col.index, isDark)
                                }, true)
                            );

                            StackPanel sortableHeader = CreateSortableHeader(column.name, column.index, isNewResult);
                            AttachSortHandler(sortableHeader, column.index, (a, b) => SortColumn(queryResult, a, b, (int)col.index));
                            dataGridColumn.Header = sortableHeader;
                            source.Columns.Add(dataGridColumn);
                        }
                    }
                    treeDataGrid.CanUserSortColumns = true;
                    // The source is assigned only after all columns are added.
                    treeDataGrid.Source = source;

                    int layoutPasses = 0;
                    EventHandler? handler = null;
                    // The first two layout passes are skipped. From the third pass on,
                    // UpdateFirstColumnMaxHeight runs on every pass until it returns false, and
                    // then the handler detaches itself. It is declared as null first so that the
                    // lambda can refer to itself.
                    handler = (sender, e) =>
                    {
                        layoutPasses++;
                        if (layoutPasses < 3 || UpdateFirstColumnMaxHeight())
                            return;
                        ((TreeDataGrid)sender!).LayoutUpdated -= handler;
                    };

                    treeDataGrid.LayoutUpdated += handler;

                    if (source.Items == null || !source.Items.Any())
                    {
                        NoElementsFound?.Invoke(this, EventArgs.Empty);
                    }

                    Dispatcher.UIThread.Post(() =>
                    {
                        if (source.Items == null || !source.Items.Any())
                            NoElementsFound?.Invoke(this, EventArgs.Empty);
                    }, DispatcherPriority.Render);
                }
                else
                {
                    NoElementsFound?.Invoke(this, EventArgs.Empty);
                }

                ExpandAll();
                // A row is selected only when at least one row exists after expanding.
                if (treeDataGrid.Rows != null && treeDataGrid.Rows.Count > 0)
                {
                    // 监听选择变更事件
                    if (treeDataGrid.RowSelection != null)
                    {
                        treeDataGrid.RowSelection.SelectionChanged += RowSelection_SelectionChanged;
                    }

                    // 选择第一个项目
                    if (treeDataGrid.RowSelection != null)
                        treeDataGrid.RowSelection.Select(0);
                }
            }
        }
#endif
    }
}
