/*
 * Shows how the current analysis differs from a baseline. The constructor builds a tree of
 * categories once from the main view's dashboard data: changed, added and removed types and
 * methods, plus new and fixed issues at each severity. Every leaf stores its query text in its
 * Tag, and selecting a tree item runs that query in the embedded diff grid. Two side grids show
 * the project name, analysis date and producing tool for each side, and the baseline side is
 * hidden when no comparison is loaded. The constructor's order matters, because the named controls
 * exist only after InitializeComponent.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Styling;
using GalveNo.API.Dashboard;
using GalveNo.API.Localization;
using GalveNo.GUI.Helpers;
using GalveNo.GUI.Model;
using AvaTheme = Avalonia.Collections.AvaloniaList<Avalonia.Styling.Style>;
using AvaTreeView = Avalonia.Controls.TreeView;
using AvaTreeViewItem = Avalonia.Controls.TreeViewItem;

namespace GalveNo.GUI.Components
{
    public partial class DiffSummary : UserControl
    {
        /// <summary>
        /// Main view that owns the dashboard data; it is set in the constructor before
        /// PopulateTreeView reads it through this field.
        /// </summary>
        MainView m_MainView;
        public DiffSummary(MainView mainWindow)
        {
            // Creates the controls declared in the XAML (diffGrid, DiffTreeView, the summary grids
            // and the baseline label), so every later line that touches them must come after this
            // call.
            InitializeComponent();
            m_MainView = mainWindow;
            // The grid's metrics are hidden before any query result is loaded into it.
            this.diffGrid.HideMetrics();

            // Reads m_MainView.DashboardData, so it depends on the assignment just above.
            PopulateTreeView();

            // From here on, each selection in the tree is routed to the handler, which runs the
            // query stored on the selected item.
            this.DiffTreeView.SelectionChanged += DiffTreeView_SelectionChanged;
            // Receives the same DashboardData instance that PopulateTreeView read through
            // m_MainView.
            PopulateProjectDescription(mainWindow.DashboardData);
        }

        /// <summary>
        /// Fills the two header grids from DashboardSummary. Both grids are cleared first, so a
        /// repeated call replaces rows instead of stacking duplicates. The new-side grid always
        /// gets three rows (0 to 2). The baseline grid gets the same three rows only when
        /// IsComparing is true; otherwise the grid and its caption label are hidden.
        /// </summary>
        private void PopulateProjectDescription(DashboardData dashboardData)
        {
            DashboardSummary ds = dashboardData.DashboardSummary;
            this.NewSummaryGrid.Children.Clear();
            this.OldSummaryGrid.Children.Clear();
            AddSummaryRow(this.NewSummaryGrid, 0, Localization.Loc("ProjectName") + " : ", ds.ProjectName, Brushes.Black);
            // The date cell joins the description and the formatted "since when" text with one
            // space, for example "D" and "S" give "D S".
            AddSummaryRow(this.NewSummaryGrid, 1, Localization.Loc("AnalysisDate") + " : ", ds.AnalysisDateDesc + " " + ds.SinceWhenStringFormatted, Brushes.Black);
            // The value starts with a space and puts "v" before the version, so a product "P" at
            // version "3" gives " P v3".
            AddSummaryRow(this.NewSummaryGrid, 2, Localization.Loc("AnalyzedBy") + " : ", " " + ds.Product + " v" + ds.Version, Brushes.DarkGray);
            if (ds.IsComparing)
            {
                // Baseline rows use the Base-prefixed fields for the name and date, while the
                // "analyzed by" row reuses the current Product and Version.
                AddSummaryRow(this.OldSummaryGrid, 0, Localization.Loc("Baseline") + " : ", ds.BaseProjectName, Brushes.Black);
                AddSummaryRow(this.OldSummaryGrid, 1, Localization.Loc("AnalysisDate") + " : ", ds.BaseAnalysisDateDesc + " " + ds.BaseSinceWhenStringFormatted, Brushes.Black);
                AddSummaryRow(this.OldSummaryGrid, 2, Localization.Loc("AnalyzedBy") + " : ", " " + ds.Product + " v" + ds.Version, Brushes.DarkGray);
            }
            else
            {
                this.OldSummaryGrid.IsVisible = false;
                this.BaselineProjectInfoLabel.IsVisible = false;
            }
        }

        /// <summary>
        /// Adds a label/value pair to one row of a two-column grid, with the label in column 0 and
        /// the value in column 1. Each call creates two new TextBlocks, so calling it twice for the
        /// same row stacks text in the same cells.
        /// </summary>
        private void AddSummaryRow(Grid grid, int row, string label, string value, IBrush valueBrush)
        {
            var labelTextBlock = new TextBlock { Text = label, Foreground = Brushes.DarkGray, VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center };
            Grid.SetRow(labelTextBlock, row);
            Grid.SetColumn(labelTextBlock, 0);
            grid.Children.Add(labelTextBlock);

            var valueTextBlock = new TextBlock { Text = value, Foreground = Brushes.DarkGray, VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center };
            Grid.SetRow(valueTextBlock, row);
            Grid.SetColumn(valueTextBlock, 1);
            grid.Children.Add(valueTextBlock);
        }

        /// <summary>
        /// Builds the three root nodes (code elements, new issues, fixed issues) and their leaves.
        /// Each leaf's header puts a count from the dashboard before a localized caption. For
        /// example, ChangedTypes = 12 gives "12 Changed Types" when the caption is untranslated.
        /// The query text is passed unchanged to the diff grid when the leaf is selected.
        /// </summary>
        private void PopulateTreeView()
        {
            DashboardData data = m_MainView.DashboardData;

            // Root grouping node with no query, so selecting it leaves the grid unchanged.
            AvaTreeViewItem codeElementRootItem = CreateTreeViewItem(Localization.Loc("Code Element"), "avares://XDepend.GUI/Assets/CFile.png");

            // Leaves out compiler-generated and global types, and returns each changed type with
            // its line count.
            AvaTreeViewItem changedTypesItem = CreateTreeViewItem(data.DashboardSummary.ChangedTypes + " " + Localization.Loc("Changed Types"),
                                                               "avares://XDepend.GUI/Assets/NodeIcon_ClassPublic2.PNG",
                                                               @"from t in Types where !t.IsGeneratedByCompiler && !t.IsGlobal
                    && t.CodeWasChanged()
                    select new { t,t.NbLinesOfCode}
                    ");

            AvaTreeViewItem addedTypesItem = CreateTreeViewItem(data.DashboardSummary.AddedTypes + " " + Localization.Loc("Added Types"),
                                                                       "avares://XDepend.GUI/Assets/ClassAdded_16x.png",
                                                                       @"from t in Types where !t.IsGeneratedByCompiler && !t.IsGlobal && t.WasAdded()
select new { t,t.NbLinesOfCode}
                    ");

            // Removed types no longer exist in the current code base, so this query reads them
            // from the older version's application types and returns only the type.
            AvaTreeViewItem removedTypesItem = CreateTreeViewItem(data.DashboardSummary.RemovedTypes + " " + Localization.Loc("Removed Types"),
                                                                        "avares://XDepend.GUI/Assets/ClassDeleted_16x.png",
                                                                        @"from t in codeBase.OlderVersion().Application.Types 
where  !t.IsGeneratedByCompiler && !t.IsGlobal && t.WasRemoved() select new { t }

                    ");
            // The method queries mirror the type queries but have no IsGlobal filter.
            AvaTreeViewItem changedMethodsItem = CreateTreeViewItem(data.DashboardSummary.ChangedMethods + " " + Localization.Loc("Changed Methods"),
                                                                        "avares://XDepend.GUI/Assets/NodeIcon_MethodPublic.PNG",
                                                                        @"from m in Methods where !m.IsGeneratedByCompiler 
                    && m.CodeWasChanged()
                    select new { m,m.NbLinesOfCode}
                    ");

            AvaTreeViewItem addedMethodsItem = CreateTreeViewItem(data.DashboardSummary.AddedMethods + " " + Localization.Loc("Added Methods"),
                                                                        "avares://XDepend.GUI/Assets/MethodAdded_16x.png",
                                                                        @"from m in Methods where !m.IsGeneratedByCompiler  && m.WasAdded()
select new { m,m.NbLinesOfCode}
                    ");

            // As with removed types, removed methods are taken from the older version because the
            // current version no longer contains them.
            AvaTreeViewItem removedMethodsItem = CreateTreeViewItem(data.DashboardSummary.RemovedMethods + " " + Localization.Loc("Removed Methods"),
                                                                        "avares://XDepend.GUI/Assets/MethodDeleted_16x.png",
                                                                        @"from m in codeBase.OlderVersion().Application.Methods 
where  !m.IsGeneratedByCompiler  && m.WasRemoved() select new { m }

                    ");

            // The two issue roots carry no query. They only group the five severity leaves under
            // them.
            AvaTreeViewItem newIssuesItem = CreateTreeViewItem(Localization.Loc("New Issues"),
                                                                      "avares://XDepend.GUI/Assets/NewIssues.png");
            AvaTreeViewItem fixedIssuesItem = CreateTreeViewItem(Localization.Loc("Fixed Issues"),
                                                                  "avares://XDepend.GUI/Assets/FixedIssues.png");

            // Issue queries are not written inline. DashboardQueryGenerator builds them for each
            // severity and direction (added or fixed), grouped by code element, and the count
            // comes from DashboardIssues.
            AvaTreeViewItem newIssuesBlockerItem = CreateTreeViewItem(data.DashboardIssues.Addedblockingissues + " " + Localization.Loc("New Blocker Issues"),
                                                                      "avares://XDepend.GUI/Assets/Severity_Blocker.png",
                                                                      DashboardQueryGenerator.GetQueryToMatchIssuesAdded(API.Issue.Severity.Blocker, GroupIssuesBy.CodeElement));
            AvaTreeViewItem fixedIssuesBlockerItem = CreateTreeViewItem(data.DashboardIssues.Fixedblockingissues + " " + Localization.Loc("Fixed Blocker Issues"),
                                                                        "avares://XDepend.GUI/Assets/Severity_Blocker.png",
                                                                        DashboardQueryGenerator.GetQueryToMatchIssuesFixed(API.Issue.Severity.Blocker, GroupIssuesBy.CodeElement));

            AvaTreeViewItem newIssuesCriticalItem = CreateTreeViewItem(data.DashboardIssues.Addedcriticalissues + " " + Localization.Loc("New Critical Issues"),
                                                                      "avares://XDepend.GUI/Assets/Severity_Critical.png",
                                                                      DashboardQueryGenerator.GetQueryToMatchIssuesAdded(API.Issue.Severity.Critical, GroupIssuesBy.CodeElement));
            AvaTreeViewItem fixedIssuesCriticalItem = CreateTreeViewItem(data.DashboardIssues.Fixedcriticalissues + " " + Localization.Loc("Fixed Critical Issues"),
                                                                        "avares://XDepend.GUI/Assets/Severity_Critical.png",
                                                                        DashboardQueryGenerator.GetQueryToMatchIssuesFixed(API.Issue.Severity.Critical, GroupIssuesBy.CodeElement));

            AvaTreeViewItem newIssuesHighItem = CreateTreeViewItem(data.DashboardIssues.Addedhighissues + " " + Localization.Loc("New High Issues"),
                                                                      "avares://XDepend.GUI/Assets/Severity_High.png",
                                                                      DashboardQueryGenerator.GetQueryToMatchIssuesAdded(API.Issue.Severity.High, GroupIssuesBy.CodeElement));
            AvaTreeViewItem fixedIssuesHighItem = CreateTreeViewItem(data.DashboardIssues.Fixedhighissues + " " + Localization.Loc("Fixed High Issues"),
                                                                        "avares://XDepend.GUI/Assets/Severity_High.png",
                                                                        DashboardQueryGenerator.GetQueryToMatchIssuesFixed(API.Issue.Severity.High, GroupIssuesBy.CodeElement));

            AvaTreeViewItem newIssuesMediumItem = CreateTreeViewItem(data.DashboardIssues.Addedmediumissues + " " + Localization.Loc("New Medium Issues"),
                                                                     "avares://XDepend.GUI/Assets/Severity_Medium.png",
                                                                     DashboardQueryGenerator.GetQueryToMatchIssuesAdded(API.Issue.Severity.Medium, GroupIssuesBy.CodeElement));
            AvaTreeViewItem fixedIssuesMediumItem = CreateTreeViewItem(data.DashboardIssues.Fixedmediumissues + " " + Localization.Loc("Fixed Medium Issues"),
                                                                        "avares://XDepend.GUI/Assets/Severity_Medium.png",
                                                                        DashboardQueryGenerator.GetQueryToMatchIssuesFixed(API.Issue.Severity.Medium, GroupIssuesBy.CodeElement));

            AvaTreeViewItem newIssuesLowItem = CreateTreeViewItem(data.DashboardIssues.Addedlowissues + " " + Localization.Loc("New Low Issues"),
                                                                         "avares://XDepend.GUI/Assets/Severity_Low.png",
                                                                         DashboardQueryGenerator.GetQueryToMatchIssuesAdded(API.Issue.Severity.Low, GroupIssuesBy.CodeElement));
            AvaTreeViewItem fixedIssuesLowItem = CreateTreeViewItem(data.DashboardIssues.Fixedlowissues + " " + Localization.Loc("Fixed Low Issues"),
                                                                        "avares://XDepend.GUI/Assets/Severity_Low.png",
                                                                        DashboardQueryGenerator.GetQueryToMatchIssuesFixed(API.Issue.Severity.Low, GroupIssuesBy.CodeElement));

            // Child order sets the display order: types first (changed, added, removed), then
            // methods in the same order.
            codeElementRootItem.Items.Add(changedTypesItem);
            codeElementRootItem.Items.Add(addedTypesItem);
            codeElementRootItem.Items.Add(removedTypesItem);
            codeElementRootItem.Items.Add(changedMethodsItem);
            codeElementRootItem.Items.Add(addedMethodsItem);
            codeElementRootItem.Items.Add(removedMethodsItem);

            // Severity leaves are added from Blocker down to Low, in both the new and the fixed
            // branches.
            newIssuesItem.Items.Add(newIssuesBlockerItem);
            newIssuesItem.Items.Add(newIssuesCriticalItem);
            newIssuesItem.Items.Add(newIssuesHighItem);
            newIssuesItem.Items.Add(newIssuesMediumItem);
            newIssuesItem.Items.Add(newIssuesLowItem);
            // Expanded up front so the severity leaves are visible without a click. The fixed
            // branch and the code-element root do the same below.
            newIssuesItem.IsExpanded = true;

            fixedIssuesItem.Items.Add(fixedIssuesBlockerItem);
            fixedIssuesItem.Items.Add(fixedIssuesCriticalItem);
            fixedIssuesItem.Items.Add(fixedIssuesHighItem);
            fixedIssuesItem.Items.Add(fixedIssuesMediumItem);
            fixedIssuesItem.Items.Add(fixedIssuesLowItem);
            fixedIssuesItem.IsExpanded = true;

            // The roots appear in the order they are added here.
            this.DiffTreeView.Items.Add(codeElementRootItem);
            this.DiffTreeView.Items.Add(newIssuesItem);
            this.DiffTreeView.Items.Add(fixedIssuesItem);
            // Set after the root is attached to the tree; the two issue roots set IsExpanded
            // before being attached.
            codeElementRootItem.IsExpanded = true;

        }

        /// <summary>
        /// Runs the selected item's query in the diff grid. Nothing happens when the selection is
        /// not a TreeViewItem or when its Tag is null, empty or whitespace, which covers the three
        /// grouping roots.
        /// </summary>
        private void DiffTreeView_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            // Check if a TreeViewItem is selected
            if (this.DiffTreeView.SelectedItem is AvaTreeViewItem selectedItem)
            {
                // Get the query stored in the Tag
                string? query = selectedItem.Tag as string;
                // Group nodes are created with an empty-string Tag, and this check is what keeps
                // them from reaching the grid.
                if (string.IsNullOrWhiteSpace(query))
                    return;

                // Execute the query
                try
                {
                    // The query runs right away on each selection change; nothing caches results
                    // between selections.
                    this.diffGrid.UpdateWithQuery(query);
                }
                catch (Exception ex)
                {
                    // Any exception from running the query is written to the console instead of
                    // propagating, so the selection change does not escalate the error further.
                    Console.WriteLine($"Error executing query: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Creates a tree item whose header is a horizontal panel holding a 16x16 icon followed by
        /// the text. The query goes into Tag, and its default empty string marks a node that runs
        /// nothing. The return type is the same class as the AvaTreeViewItem alias used by the
        /// callers.
        /// </summary>
        private TreeViewItem CreateTreeViewItem(string text, string iconPath, string query = "")
        {
            // Tag is the only place the query is kept; the header below holds just the visuals.
            var item = new TreeViewItem
            {
                Tag = query
            };

            var headerPanel = new StackPanel
            {
                Orientation = Avalonia.Layout.Orientation.Horizontal
            };

            var icon = new Image
            {
                Source = new Bitmap(AssetLoader.Open(new Uri(iconPath))),
                Width = 16,
                Height = 16,
                Margin = new Avalonia.Thickness(0, 0, 5, 0),
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Bottom
            };

            var textBlock = new TextBlock
            {
                Text = text,
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
            };

            headerPanel.Children.Add(icon);
            headerPanel.Children.Add(textBlock);

            // The panel replaces the plain header, so the caption text lives only in the TextBlock
            // and not in the item's Header string.
            item.Header = headerPanel;
            return item;
        }
    }
}
