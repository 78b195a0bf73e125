/*
 * A tab that shows the rules or queries of one kind in a tree, runs the one the user selects and
 * fills a result grid plus a rich-text summary from the result. A tree selection change calls
 * SelectQueryItem, which shows a spinner and posts the query to the platform proxy; its callback
 * feeds UpdateDataGrid, which refreshes the grid and then calls UpdateResultSummary. The summary
 * stores the result in a field that the parent-project, parent-namespace and parent-type lookups
 * read, so those lookups see the last summarised result. Summary links and the severity counters
 * hand off to the main view to open editors or generated queries.
 */
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using AvaloniaEdit.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GalveNo.API.CodeModel;
using GalveNo.API.Issue;
using GalveNo.API.Localization;
using GalveNo.API.Query;
using GalveNo.CodeModel;
using GalveNo.GUI.Helpers;
using GalveNo.GUI.Model;
using GalveNo.GUI.Settings;
using GalveNo.Helpers;


namespace GalveNo.GUI.Components;

public partial class QueriesResult : UserControl
{

    /// <summary>
    /// Last result passed to UpdateResultSummary; the GetParent helpers resolve parents against
    /// this result, so it must be set before they are called.
    /// </summary>
    CCQueryResult currentResult;

    /// <summary>
    /// Host view used for settings, dashboard counts, the modal overlay and opening query or rule
    /// editors; only the main-view constructor sets it.
    /// </summary>
    MainView m_MainView;

    /// <summary>
    /// Chooses between rule and query behaviour: which counters and labels show, and whether the
    /// settings link opens the rule or the query editor.
    /// </summary>
    public QueryType m_Kind;

    /// <summary>
    /// Wires the grid and the tree to the host view, fills the tree for the given kind and query,
    /// then hooks up selection and button handlers.
    /// </summary>
    public QueriesResult(MainView parentWindow, QueryType kind, string query)
    {
        InitializeComponent();

        m_MainView = parentWindow;

        m_Kind = kind;

        // The grid receives the host view before any result is shown, since SelectQueryItem may
        // feed it a result later.
        dataGrid.InitMainWindow(parentWindow);

        ResultSummary.Inlines.Clear();
        ResultSummary.Inlines.Add(new Run(Localization.Loc("Choose a rule to see its summary.")));
        QueriesSummary.InitMainView(parentWindow);
        // The summary control is given the host view first, then filled from the host's settings
        // for this kind and query.
        QueriesSummary.PopulateSettings(parentWindow.ConfigSettings, m_Kind, query);

        // Subscribing after PopulateSettings means a selection change made during population does
        // not reach the handler and does not start a query.
        QueriesSummary.QueriesTreeView.SelectionChanged += QueriesTreeView_SelectionChanged;

        this.RuleSetting.Click += RuleSetting_Click;

        this.RuleInsight.Click += RuleInsight_Click;

        // Only the rule view shows the four severity counters; they are filled once here from the
        // dashboard data and are not refreshed by later query runs.
        if (kind == QueryType.Rule)
        {
            IssuesCountSection.IsVisible = true;
            CriticalIssues.Text = StringHelper.GetFormattedNumber(m_MainView.DashboardData.DashboardIssues.Criticalissues);
            HighIssues.Text = StringHelper.GetFormattedNumber(m_MainView.DashboardData.DashboardIssues.Highissues);
            MediumIssues.Text = StringHelper.GetFormattedNumber(m_MainView.DashboardData.DashboardIssues.Mediumissues);
            LowIssues.Text = StringHelper.GetFormattedNumber(m_MainView.DashboardData.DashboardIssues.Lowissues);
            // Each counter, when pressed, opens a generated query for issues of its severity,
            // grouped by code element.
            CriticalIssues.PointerPressed += CriticalIssues_PointerPressed;
            HighIssues.PointerPressed += HighIssues_PointerPressed;
            MediumIssues.PointerPressed += MediumIssues_PointerPressed;
            LowIssues.PointerPressed += LowIssues_PointerPressed;
        }
        else if (kind == QueryType.Query)
        {
            // For queries the summary label is renamed; Translate later sets it to the plain
            // result-summary text whatever the kind.
            ResultSummaryLabel.Text = Localization.Loc("Query Result Summary");
        }
    }

    /// <summary>
    /// The four counter handlers differ only in the severity passed to the query generator.
    /// </summary>
    private void LowIssues_PointerPressed(object? sender, Avalonia.Input.PointerPressedEventArgs e)
    {
        m_MainView.ShowGeneratedQuery(DashboardQueryGenerator.GetQueryToMatchIssues(Severity.Low, GroupIssuesBy.CodeElement));
    }

    private void MediumIssues_PointerPressed(object? sender, Avalonia.Input.PointerPressedEventArgs e)
    {
        m_MainView.ShowGeneratedQuery(DashboardQueryGenerator.GetQueryToMatchIssues(Severity.Medium, GroupIssuesBy.CodeElement));
    }

    private void HighIssues_PointerPressed(object? sender, Avalonia.Input.PointerPressedEventArgs e)
    {
        m_MainView.ShowGeneratedQuery(DashboardQueryGenerator.GetQueryToMatchIssues(Severity.High, GroupIssuesBy.CodeElement));

    }

    private void CriticalIssues_PointerPressed(object? sender, Avalonia.Input.PointerPressedEventArgs e)
    {
        m_MainView.ShowGeneratedQuery(DashboardQueryGenerator.GetQueryToMatchIssues(Severity.Critical, GroupIssuesBy.CodeElement));
    }

    /// <summary>
    /// Re-applies the localized summary label, for example after a language switch.
    /// </summary>
    public void Translate()
    {
        ResultSummaryLabel.Text = Localization.Loc("Result Summary");
    }



    /// <summary>
    /// Opens the selected query's text in the main view. It reads the tree's current selection, not
    /// the sender, so the summary link and the toolbar button act on the same item.
    /// </summary>
    private void RuleInsight_Click(object? sender, RoutedEventArgs e)
    {
        if (QueriesSummary.QueriesTreeView.SelectedItem is TreeViewItem clickedItem)
        {
            var tag = clickedItem.Tag;

            if (tag is Query query)
            {
                m_MainView.ShowGeneratedQuery(query.QueryString);
            }
        }
    }

    /// <summary>
    /// Opens the editor for the selected item: the rule configuration for a rule view, the query
    /// configuration for a query view. Nothing happens when the selected item is not tagged with a
    /// Query.
    /// </summary>
    private void RuleSetting_Click(object? sender, RoutedEventArgs e)
    {
        if (QueriesSummary.QueriesTreeView.SelectedItem is TreeViewItem clickedItem)
        {
            var tag = clickedItem.Tag;

            if (tag is Query query)
            {
                // A kind other than Rule or Query falls through both branches and opens nothing.
                if (m_Kind == QueryType.Rule)
                    m_MainView.ShowRuleConfig(query);
                else if (m_Kind == QueryType.Query)
                    m_MainView.ShowQueryConfig(query);
            }
        }
    }

    /// <summary>
    /// Runs the query tagged on the given tree item and shows its result. A null item or a tag that
    /// is not a Query does nothing. This is async void, so the caller does not wait for the result.
    /// </summary>
    public async void SelectQueryItem(TreeViewItem? clickedItem)
    {
        var tag = clickedItem?.Tag;
        if (tag is Query query)
        {
            // The spinner is shown first so the grid has a busy indicator while the query runs.
            dataGrid.ShowSpinner();

            // Awaiting an empty job at Render priority yields to the dispatcher, so work queued at
            // that priority, such as drawing the spinner, can run before the query is posted.
            await Dispatcher.UIThread.InvokeAsync(() =>
            {
            }, DispatcherPriority.Render);

            // The query starts at Background priority, after pending render work; the callback
            // then updates the grid and the summary.
            Dispatcher.UIThread.Post(() =>
            {

                var cca = CCApplication.GetInstance();

                // The page size comes from the parser settings' RowsPerPage. The callback goes
                // through UpdateDataGrid, which also rebuilds the text summary.
                cca.PlatformProxy.ExecuteQuery(query.QueryString, "Solution", -1, -1, m_MainView.ConfigSettings.ProjectParserSettings.RowsPerPage, true,
                GroupingMode.Full, (result) =>
                {
                    UpdateDataGrid(result);
                    dataGrid.ExpandAll();
                });

            }, DispatcherPriority.Background);


        }
    }


    /// <summary>
    /// Selection is delegated to the tree control; if that changes the selected item, the
    /// SelectionChanged handler runs the query.
    /// </summary>
    public void SelectQueryByName(string name)
    {
        QueriesSummary.SelectQueryByName(name);
    }

    public void SelectGroupByName(string name)
    {
        QueriesSummary.SelectGroupByName(name);
    }


    /// <summary>
    /// Fires on every tree selection change; items that are not TreeViewItems are ignored.
    /// </summary>
    private void QueriesTreeView_SelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        if (QueriesSummary.QueriesTreeView.SelectedItem is TreeViewItem clickedItem)
        {
            SelectQueryItem(clickedItem);
        }
    }

    /// <summary>
    /// Builds only the XAML layout. The host view, kind and handlers stay unset, so the members
    /// that use them need the other constructor.
    /// </summary>
    public QueriesResult()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Passes the request to the result grid.
    /// </summary>
    public void HidePropertyGrid()
    {
        dataGrid.HidePropertyGrid();
    }

    /// <summary>
    /// Returns a 16×16 icon as an inline. "type", "namespace" and "project" get their own icons;
    /// any other text, for example "method", keeps the public-method icon.
    /// </summary>
    public Inline GetElementImage(string kind)
    {
        Bitmap image = BitmapManager.NodeIcon_MethodPublic1;

        if (kind == "type")
            image = BitmapManager.NodeIcon_ClassPublic;
        else if (kind == "namespace")
            image = BitmapManager.NodeIcon_Namespace;
        else if (kind == "project")
            image = BitmapManager.NodeIcon_Assembly;

        // Fill stretch with a fixed 16×16 size keeps the icons the same size next to text rows.
        var imgIcon = new Image
        {
            Width = 16,
            Height = 16,
            Stretch = Stretch.Fill,
            VerticalAlignment = VerticalAlignment.Center,
            Source = image
        };

        var textImg = new InlineUIContainer
        {
            Child = imgIcon
        };

        return textImg;
    }

    /// <summary>
    /// Builds the two link buttons placed under each summary. They reuse the click handlers of the
    /// toolbar buttons, so they act on the tree's current selection.
    /// </summary>
    private Inline GetLinks()
    {
        var panel = new StackPanel();
        panel.Orientation = Orientation.Vertical;
        panel.Margin = new Thickness(0, 5, 0, 5);

        var panel1 = new StackPanel();
        panel1.Orientation = Orientation.Horizontal;
        var EditSettingsIcon = new Image() { Source = BitmapManager.Settings, Width = 16, Height = 16 };
        var EditSettingsbutton = new Button
        {
            Margin = new Thickness(3, 0, 0, 0),
            Padding = new Thickness(3),
            Content = Localization.Loc("Edit Settings"),
            Foreground = ColorsManager.CornflowerBlue,
            Background = Brushes.Transparent
        };
        // Same handler as the toolbar settings button, so the rule or query editor opens according
        // to m_Kind.
        EditSettingsbutton.Click += RuleSetting_Click;

        panel1.Children.Add(EditSettingsIcon);
        panel1.Children.Add(EditSettingsbutton);
        panel.Children.Add(panel1);

        var panel2 = new StackPanel();
        panel2.Orientation = Orientation.Horizontal;
        var ImInqCodeLIcon = new Image() { Source = BitmapManager.Analysis, Width = 16, Height = 16 };
        var EditInCOdeLButton = new Button
        {
            Margin = new Thickness(3, 0, 0, 0),
            Padding = new Thickness(3),
            Content = Localization.Loc("Edit In CodeQuest"),
            Foreground = ColorsManager.CornflowerBlue,
            Background = Brushes.Transparent
        };
        // Same handler as the insight button: opens the selected query text in the main view.
        EditInCOdeLButton.Click += RuleInsight_Click;

        panel2.Children.Add(ImInqCodeLIcon);
        panel2.Children.Add(EditInCOdeLButton);
        panel.Children.Add(panel2);

        var LinksInlines = new InlineUIContainer
        {
            Child = panel
        };

        return LinksInlines;
    }
    /// <summary>
    /// The fail colour is used only when the text equals the localized "Violated" exactly. Any
    /// other text, including "Not Violated", gets the pass colour.
    /// </summary>
    private Inline GetStatus(string status)
    {
        var panel = new StackPanel();
        panel.Orientation = Orientation.Horizontal;
        panel.Margin = new Thickness(0, 5, 5, 5);

        var statusBorder = new Border();
        statusBorder.CornerRadius = new CornerRadius(5);
        var statusTbx = new TextBlock();
        statusBorder.Child = statusTbx;
        statusTbx.Text = status;

        if (status == Localization.Loc("Violated"))
            statusBorder.Background = ColorsManager.FailTag;
        else
            statusBorder.Background = ColorsManager.PassTag;

        statusBorder.Padding = new Thickness(3);

        statusTbx.Foreground = Brushes.White;
        statusTbx.FontWeight = FontWeight.Bold;
        panel.Children.Add(statusBorder);

        var textImg = new InlineUIContainer
        {
            Child = panel
        };

        return textImg;
    }

    /// <summary>
    /// Builds a clickable "Show Description..." text that carries the query in its Tag. The press
    /// handler reads the Tag to know which description to open.
    /// </summary>
    private Inline GetDescription(Query query)
    {
        var linkStackPanel = new TextBlock();
        linkStackPanel.Text = Localization.Loc("Show Description...");
        linkStackPanel.Foreground = ColorsManager.CornflowerBlue;
        linkStackPanel.Cursor = Cursor.Parse("Hand");
        linkStackPanel.Tag = query;
        linkStackPanel.VerticalAlignment = VerticalAlignment.Center;
        linkStackPanel.PointerPressed += ShowDescriptionlink_PointerPressed;

        var textImg = new InlineUIContainer
        {
            Child = linkStackPanel
        };

        return textImg;

    }

    /// <summary>
    /// Returns the text between the first &lt;Description&gt; and &lt;/Description&gt; tags, with
    /// the comment prefixes removed. For "// &lt;Description&gt;\n// Avoid X\n//
    /// &lt;/Description&gt;" it returns "Avoid X".
    /// </summary>
    public static string ExtractDescription(string input)
    {
        // [\s\S]*? spans newlines, and the lazy match stops at the first closing tag, so only one
        // block is taken.
        var match = System.Text.RegularExpressions.Regex.Match(
        input,
        @"<Description>([\s\S]*?)</Description>",
        System.Text.RegularExpressions.RegexOptions.Multiline);

        // A query with no description block yields an empty string; callers then show an empty
        // modal or, for queries, skip the link.
        if (!match.Success) return string.Empty;

        string raw = match.Groups[1].Value;

        // Remove C# comment prefix "// " from each line
        raw = System.Text.RegularExpressions.Regex.Replace(
              raw,
              @"^\s*//\s?",
              "",
              System.Text.RegularExpressions.RegexOptions.Multiline);

        // Trim drops the blank first and last lines left by the tags sitting on their own comment
        // lines.
        return raw.Trim();
    }



    /// <summary>
    /// Shows the tagged query's description in the host's modal overlay: a header with the title
    /// and a close button above a scrollable, wrapping text.
    /// </summary>
    private void ShowDescriptionlink_PointerPressed(object? sender, Avalonia.Input.PointerPressedEventArgs e)
    {
        // The Tag set in GetDescription identifies the query; any other sender is ignored.
        if (sender is TextBlock tb &&
            tb.Tag is Query query)
        {
            string description = ExtractDescription(query.QueryString);

            var g = new DockPanel
            {
                LastChildFill = true,
                Margin = new Thickness(15)
            };

            // Header panel (docked at top)
            var header = new DockPanel
            {
                Margin = new Thickness(0, 0, 0, 15)
            };
            DockPanel.SetDock(header, Dock.Top);

            var title = new TextBlock
            {
                Text = query.Name + " " + Localization.Loc("Description"),
                FontWeight = FontWeight.Bold,
                FontSize = 16,
                VerticalAlignment = VerticalAlignment.Center
            };

            var closeButton = new Button
            {
                Content = "X",
                Padding = new Thickness(8, 4),
                Background = Brushes.Transparent,
                VerticalAlignment = VerticalAlignment.Center,
                Cursor = new Cursor(StandardCursorType.Hand)
            };
            // Closing only hides the overlay; the content stays in the presenter until the next
            // modal replaces it.
            closeButton.Click += (s, ev) => m_MainView.ModalOverlay.IsVisible = false;
            DockPanel.SetDock(closeButton, Dock.Right);

            header.Children.Add(closeButton);
            // The close button is added before the title because a DockPanel fills its last child,
            // so the title takes the space left of the button.
            header.Children.Add(title);

            // ScrollViewer with TextBlock content
            var scrollViewer = new ScrollViewer
            {
                VerticalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Disabled
            };

            var contentText = new TextBlock
            {
                Text = description,
                TextWrapping = TextWrapping.Wrap,
                FontSize = 13,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };

            scrollViewer.Content = contentText;

            g.Children.Add(header);
            g.Children.Add(scrollViewer);

            // Setting the content before making the overlay visible means the overlay appears with
            // the new description in place.
            m_MainView.ModalContentPresenter.Content = g;
            m_MainView.ModalOverlay.IsVisible = true;
        }
    }


    /// <summary>
    /// The three parent lookups pass the stored result to the query executor, so each one depends
    /// on currentResult being the result the node came from.
    /// </summary>
    public NodeBaseProxy GetParentProject(NodeBaseProxy nodeBaseProxy)
    {
        return NDepend.Proxy.CodeQuery.QueryExecutor.GetParentProject(currentResult, nodeBaseProxy);
    }

    public NodeBaseProxy GetParentNamespace(NodeBaseProxy nodeBaseProxy)
    {
        return NDepend.Proxy.CodeQuery.QueryExecutor.GetParentNamespace(currentResult, nodeBaseProxy);
    }

    public NodeBaseProxy GetParentType(NodeBaseProxy nodeBaseProxy)
    {
        return NDepend.Proxy.CodeQuery.QueryExecutor.GetParentType(currentResult, nodeBaseProxy);
    }

    /// <summary>
    /// Rebuilds the summary text for the selected query from a result. The result is stored first
    /// so the parent lookups used for the statistics see it. With no tree selection, or a selection
    /// not tagged with a Query, the summary is only cleared.
    /// </summary>
    public void UpdateResultSummary(CCQueryResult currentResult)
    {
        // Stored before any early exit, so the parent lookups use this result even when the
        // summary shows an error.
        this.currentResult = currentResult;
        ResultSummary.Inlines.Clear();
        if (QueriesSummary.QueriesTreeView.SelectedItem is TreeViewItem clickedItem)
        {
            var tag = clickedItem.Tag;

            if (tag is Query query)
            {
                ResultSummary.Inlines.Add(new Run(Localization.Loc("Name:") + " ") { FontWeight = FontWeight.Bold });
                ResultSummary.Inlines.Add(new Run(Localization.Loc(query.Name)));
                ResultSummary.Inlines.Add(new LineBreak());

                // A summary is present for a result that can be shown. Rules get a status badge
                // and a description link; queries get one only when the description is long.
                if (currentResult.ResultSummary != null)
                {
                    if (currentResult.ResultSummary.QueryKind == "Rule")
                    {
                        if (currentResult.ResultSummary.IsRuleViolated)
                            ResultSummary.Inlines.Add(GetStatus(Localization.Loc("Violated")));
                        else
                            ResultSummary.Inlines.Add(GetStatus(Localization.Loc("Not Violated")));

                        ResultSummary.Inlines.Add(GetDescription(query));
                        ResultSummary.Inlines.Add(new LineBreak());
                    }

                    ResultSummary.Inlines.Add(new Run(currentResult.ResultSummary.ResultDescription));

                    if (currentResult.ResultSummary.QueryKind == "Query")
                    {
                        // Query descriptions are linked only above 200 characters, so a query with
                        // a 150-character description gets no link.
                        if (QueriesResult.ExtractDescription(query.QueryString).Length > 200)
                        {
                            ResultSummary.Inlines.Add(new LineBreak());
                            ResultSummary.Inlines.Add(GetDescription(query));
                        }
                    }

                    ResultSummary.Inlines.Add(new LineBreak());

                    if (currentResult.ResultSummary.QueryKind == "Rule")
                    {
                        ResultSummary.Inlines.Add(new Run(Localization.Loc("Technical Debt:") + " ") { FontWeight = FontWeight.Bold });
                        ResultSummary.Inlines.Add(new Run(currentResult.ResultSummary.TechnicalDebt)
                        {
                            Foreground = ColorsManager.FailTag,
                            FontWeight = FontWeight.Bold
                        });
                        ResultSummary.Inlines.Add(new LineBreak());
                        ResultSummary.Inlines.Add(new Run(Localization.Loc("Annual Interest:") + " ") { FontWeight = FontWeight.Bold });
                        ResultSummary.Inlines.Add(new Run(currentResult.ResultSummary.AnnualInterest));
                        ResultSummary.Inlines.Add(new LineBreak());
                    }
                }
                // A missing summary is treated as an error: the message and the two edit links are
                // shown and the statistics are skipped.
                if (currentResult.ResultSummary == null)
                {
                    ResultSummary.Inlines.Add(new Run("Error detected, edit the query in the settings to have more details")
                    {
                        Foreground = Brushes.Red,
                        FontWeight = FontWeight.Bold
                    });

                    ResultSummary.Inlines.Add(new LineBreak());
                    ResultSummary.Inlines.Add(GetLinks());

                    return;
                }




                // The edit links go after the debt lines and before the statistics.
                ResultSummary.Inlines.Add(GetLinks());

                // Statistics depend on the result's element kind. Types are counted by project and
                // namespace; methods also by class. Any other kind gets no statistics.
                if (currentResult.ResultSummary.Kind == "Type")
                {
                    // The kinds are tested by the kind's bit, as the provider sends combined
                    // kinds (TypePublicClass, MethodPublicPlain...).
                    var types = currentResult.Rows
                        .Select(r => r.NodeProxy)
                        .Where(p => (p.KindOfNode & KindOfElement.Type) != 0)
                        .ToList();

                    // Group by project name, count, pick top 5
                    var topProjects = types
                        .GroupBy(m => GetParentProject(m)?.Name)
                        .Where(g => g.Key != null)
                        .Select(g => new { Name = g.Key, Count = g.Count() })
                        .OrderByDescending(x => x.Count)
                        .Take(5)
                        .ToList();

                    // Group by namespace name, count, pick top 5
                    var topNamespaces = types
                        .GroupBy(m => GetParentNamespace(m)?.Name)
                        .Where(g => g.Key != null)
                        .Select(g => new { Name = g.Key, Count = g.Count() })
                        .OrderByDescending(x => x.Count)
                        .Where(x => x.Name != "") // skip empty namespace names
                        .Take(5)
                        .ToList();

                    // === TOP PROJECTS ===
                    if (topProjects.Any() || topNamespaces.Any())
                    {
                        ResultSummary.Inlines.Add(new LineBreak());
                        ResultSummary.Inlines.Add(new Run(Localization.Loc("Statistics:") + " ") { Background = ColorsManager.Blue, FontWeight = FontWeight.Bold });
                        ResultSummary.Inlines.Add(new LineBreak());
                    }

                    if (topProjects.Any())
                    {
                        ResultSummary.Inlines.Add(new Run(Localization.Loc("Top Projects matching the result:")) { FontWeight = FontWeight.Bold });
                        ResultSummary.Inlines.Add(new LineBreak());

                        foreach (var item in topProjects)
                        {
                            ResultSummary.Inlines.Add(GetElementImage("project"));
                            ResultSummary.Inlines.Add(new Run($"  {item.Name}: {item.Count} {Localization.Loc("types")}"));
                            ResultSummary.Inlines.Add(new LineBreak());
                        }
                    }

                    // === TOP NAMESPACES ===
                    if (topNamespaces.Any())
                    {
                        ResultSummary.Inlines.Add(new Run(Localization.Loc("Top Namespaces matching the result:")) { FontWeight = FontWeight.Bold });
                        ResultSummary.Inlines.Add(new LineBreak());

                        foreach (var item in topNamespaces)
                        {
                            ResultSummary.Inlines.Add(GetElementImage("namespace"));
                            ResultSummary.Inlines.Add($"  {item.Name}: {item.Count} {Localization.Loc("types")}");
                            ResultSummary.Inlines.Add(new LineBreak());
                        }
                    }
                }
                else if (currentResult.ResultSummary.Kind == "Method")
                {
                    // The method branch has the same shape as the type branch but filters on the
                    // Method bit and adds a top-classes list.
                    var methods = currentResult.Rows
                        .Select(r => r.NodeProxy)
                        .Where(m => (m.KindOfNode & KindOfElement.Method) != 0)
                        .ToList();

                    // Groups are keyed by parent name, so two parents with the same name merge
                    // into one count. Elements with no parent are dropped. With 7 methods in A and
                    // 3 in B, A is listed first as "A: 7 methods".
                    var topProjects = methods
                        .GroupBy(m => GetParentProject(m)?.Name)
                        .Where(g => g.Key != null)
                        .Select(g => new { Name = g.Key, Count = g.Count() })
                        .OrderByDescending(x => x.Count)
                        .Take(5)
                        .ToList();

                    // Group by namespace name
                    var topNamespaces = methods
                        .GroupBy(m => GetParentNamespace(m)?.Name)
                        .Where(g => g.Key != null)
                        .Select(g => new { Name = g.Key, Count = g.Count() })
                        .OrderByDescending(x => x.Count)
                        .Where(x => x.Name != "")
                        .Take(5)
                        .ToList();

                    // The group named "__Globals" is removed before Take(5), so up to five other
                    // classes are still listed.
                    var topClasses = methods
                        .GroupBy(m => GetParentType(m)?.Name)
                        .Where(g => g.Key != null)
                        .Select(g => new { Name = g.Key, Count = g.Count() })
                        .OrderByDescending(x => x.Count)
                        .Where(x => x.Name != "__Globals")
                        .Take(5)
                        .ToList();

                    // The Statistics heading appears only when at least one of the three lists has
                    // entries.
                    if (topProjects.Any() || topNamespaces.Any() || topClasses.Any())
                    {
                        ResultSummary.Inlines.Add(new LineBreak());
                        ResultSummary.Inlines.Add(new Run(Localization.Loc("Statistics:") + " ") { Background = ColorsManager.Blue, FontWeight = FontWeight.Bold });
                        ResultSummary.Inlines.Add(new LineBreak());
                    }

                    // === TOP PROJECTS ===
                    if (topProjects.Any())
                    {
                        ResultSummary.Inlines.Add(new Run(Localization.Loc("Top Projects matching the result:")) { FontWeight = FontWeight.Bold });
                        ResultSummary.Inlines.Add(new LineBreak());

                        foreach (var item in topProjects)
                        {
                            ResultSummary.Inlines.Add(GetElementImage("project"));
                            ResultSummary.Inlines.Add($"  {item.Name}: {item.Count} {Localization.Loc("methods")}");
                            ResultSummary.Inlines.Add(new LineBreak());
                        }
                    }
                    // === TOP NAMESPACES ===
                    if (topNamespaces.Any())
                    {
                        ResultSummary.Inlines.Add(new Run(Localization.Loc("Top Namespaces matching the result:")) { FontWeight = FontWeight.Bold });
                        ResultSummary.Inlines.Add(new LineBreak());

                        foreach (var item in topNamespaces)
                        {
                            ResultSummary.Inlines.Add(GetElementImage("namespace"));
                            ResultSummary.Inlines.Add($"  {item.Name}: {item.Count} {Localization.Loc("methods")}");
                            ResultSummary.Inlines.Add(new LineBreak());
                        }
                    }

                    // === TOP CLASSES ===
                    if (topClasses.Any())
                    {
                        ResultSummary.Inlines.Add(new Run(Localization.Loc("Top Classes matching the result:")) { FontWeight = FontWeight.Bold });
                        ResultSummary.Inlines.Add(new LineBreak());

                        foreach (var item in topClasses)
                        {
                            ResultSummary.Inlines.Add(GetElementImage("type"));
                            ResultSummary.Inlines.Add($"  {item.Name}: {item.Count} {Localization.Loc("methods")}");
                            ResultSummary.Inlines.Add(new LineBreak());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the selected query's text, refreshes the grid with the result, then rebuilds the
    /// summary. The query string stays empty when nothing suitable is selected.
    /// </summary>
    public void UpdateDataGrid(CCQueryResult currentResult)
    {
        // An empty string is passed to the grid when no Query is selected.
        string query = "";

        if (QueriesSummary.QueriesTreeView.SelectedItem is TreeViewItem clickedItem)
        {
            var tag = clickedItem.Tag;

            if (tag is Query _query)
            {
                query = _query.QueryString;
            }
        }

        // The grid is updated before the summary; the summary then stores the same result for the
        // parent lookups.
        dataGrid.UpdateTreeDataGrid(currentResult, true, query, "");
        dataGrid.ExpandAll();
        UpdateResultSummary(currentResult);
    }

    /// <summary>
    /// Public entry point for a result produced elsewhere; it takes the same path as a result from
    /// a tree selection.
    /// </summary>
    public void UpdateResult(CCQueryResult result)
    {
        UpdateDataGrid(result);
    }

    public void HandleErrors(System.Collections.Generic.List<QueryCompilationError> errors)
    {
    }
}
