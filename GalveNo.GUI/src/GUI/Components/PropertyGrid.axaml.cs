/*
 * Shows the metrics of one selected code element in an Avalonia user control. PopulateMatrics asks
 * the platform proxy for the element's metrics, and its callback hands the result to
 * UpdatePropertyGrid. UpdatePropertyGrid first switches the header groups that name the element,
 * then builds a hierarchical TreeDataGrid source. The source has four section header rows with
 * metric rows under them, linked by a child-to-parent dictionary. A header row is told apart from
 * a metric row only because its value slot holds an "avares" asset URI instead of a metric value.
 * Which metric rows appear depends on the element's kind flags, and every row is expanded before
 * the source is assigned to the grid.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Models.TreeDataGrid;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.Threading;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GalveNo.API.CodeModel;
using GalveNo.API.Localization;
using GalveNo.API.Query;
using GalveNo.CodeModel;
using GalveNo.Helpers;

namespace GalveNo.GUI.Components;

public partial class PropertyGrid : UserControl
{
    public PropertyGrid()
    {
         // InitializeComponent loads the XAML that defines the named controls used below, such as
         // MetricsGrid, NoMetricsInfo and treeDataGrid, so it must run before any update touches
         // them.
         InitializeComponent();
    }

    /// <summary>
    /// Builds a proxy that only carries a display label for a grid row. The ids are fixed at zero
    /// and the kind at Method for every row, and the cell templates read only Name.
    /// </summary>
    private static NodeBaseProxy GetNodeBaseProxyFromMetric(string name)
    {
        NodeBaseProxy node = new NodeBaseProxy();
        node.Name = name;
        node.ParentId = 0;
        node.KindOfNode = KindOfElement.Method;
        node.Id = 0;
        return node;
    }

    /// <summary>
    /// Creates a metric row: the label goes into NodeProxy.Name and the value into
    /// StringColumns[1], which both column templates read.
    /// </summary>
    internal static CCQueryRowResult GetRow(string name, string value)
    {
        CCQueryRowResult row = new CCQueryRowResult();
        row.NodeProxy = GetNodeBaseProxyFromMetric(name);
        row.StringColumns[1] = value;
        return row;
    }

    /// <summary>
    /// Has the same shape as GetRow, but the value slot holds an asset URI, and the id argument
    /// becomes the displayed name. Both templates treat any value starting with "avares" as a
    /// section header, so this prefix is what turns a row into a header.
    /// </summary>
    internal static CCQueryRowResult GetRowWithImg(string id, string iconPath)
    {
        CCQueryRowResult row = new CCQueryRowResult();
        row.NodeProxy = GetNodeBaseProxyFromMetric(id);
        row.StringColumns[1] = iconPath;
        return row;
    }


    /// <summary>
    /// Forwards whatever the callback receives. A null result passes a null node too, thanks to the
    /// null-conditional access, and UpdatePropertyGrid then shows the no-metrics message.
    /// </summary>
    public void PopulateMatrics(int nodeId)
    {
        GalveNo.CodeModel.CCApplication.GetInstance().PlatformProxy.GetMetrics(nodeId, (metrics) =>
        {
            UpdatePropertyGrid(metrics, metrics?.NodeBaseProxy);
        });
    }

    /// <summary>
    /// Returns an empty string when the key is absent, so a missing metric shows as a blank cell
    /// instead of throwing. For example, GetImplMetric(m, "LOC") with no "LOC" entry gives "".
    /// </summary>
    private string GetImplMetric(CCMetricData metricData, string metric)
    {
        if (metricData.ImplementationData.ContainsKey(metric)) return metricData.ImplementationData[metric];
        else return "";
    }

    /// <summary>
    /// Same lookup as GetImplMetric, but over DesignData; the "EC", "AC", "Abstractness",
    /// "Instability" and "cohesion" keys are read through it.
    /// </summary>
    private string GetDesignMetric(CCMetricData metricData, string metric)
    {
        if (metricData.DesignData.ContainsKey(metric))return metricData.DesignData[metric];
        else return "";
    }

    /// <summary>
    /// Same lookup over IssuesData; it feeds the debt, rating and issue-count rows.
    /// </summary>
    private string GetIssueMetric(CCMetricData metricData, string metric)
    {
        if (metricData.IssuesData.ContainsKey(metric)) return metricData.IssuesData[metric];
        else return "";
    }

    /// <summary>
    /// Same lookup over CoverageData; the "Covered" and "CoveragePercent" keys are read through it.
    /// </summary>
    private string GetCoverageMetric(CCMetricData metricData, string metric)
    {
        if (metricData.CoverageData.ContainsKey(metric)) return metricData.CoverageData[metric];
        else return "";
    }

    /// <summary>
    /// Hides all five groups first, so that when the control is reused for another element only the
    /// groups of the current kind stay visible. The Project test uses a flag AND, so any kind value
    /// with the Project bit matches. Namespace needs exact equality. Any kind that matches none of
    /// the tests, including a custom group, falls through to the method branch.
    /// </summary>
    private void PopulateElementInfo(CCMetricData metrics)
    {
        ProjectGroup.IsVisible = false;
        NamespaceGroup.IsVisible = false;
        ClassGroup.IsVisible = false;
        MethodGroup.IsVisible = false;
        FileGroup.IsVisible = false;
        if ((metrics.NodeBaseProxy.KindOfNode & KindOfElement.Project) != 0)
        {
            ProjectGroup.IsVisible = true;
            ProjectInfo.Text = metrics.NodeBaseProxy.Name;
        }
        else if (metrics.NodeBaseProxy.KindOfNode == KindOfElement.Namespace)
        {
            NamespaceGroup.IsVisible = true;
            NamespaceInfo.Text = metrics.NodeBaseProxy.Name;
        }
        else if ((metrics.NodeBaseProxy.KindOfNode & 
            (KindOfElement.Class | KindOfElement.StructureType | KindOfElement.Type)) !=0) {
            // Class, structure and type kinds also show the file group, with the file name as text
            // and the full path only in the tooltip.
            ClassGroup.IsVisible = true;
            FileGroup.IsVisible = true;
            FileInfo.Text = metrics.FileName;
            ToolTip.SetTip(FileInfo, metrics.FilePath);
            ClassInfo.Text = metrics.NodeBaseProxy.Name;
        }
        else 
        {
            // Fallback for every remaining kind: the element name is shown as a method, and it
            // also gets the file group.
            MethodGroup.IsVisible = true;
            MethodInfo.Text = metrics.NodeBaseProxy.Name;
            FileGroup.IsVisible = true;
            FileInfo.Text = metrics.FileName;
            ToolTip.SetTip(FileInfo, metrics.FilePath);
        }
    }

    /// <summary>
    /// Shows either the no-metrics message, an external-element message, or the metric tree. The
    /// header groups use metrics.NodeBaseProxy.KindOfNode, while the choice of metric rows below
    /// uses metrics.Kind.
    /// </summary>
    public void UpdatePropertyGrid(CCMetricData metrics, NodeBaseProxy codeElement)
    {
        if (metrics == null)
        {
            MetricsGrid.IsVisible = false;
            NoMetricsInfo.IsVisible = true;
        }
        else {
            MetricsGrid.IsVisible = true;            
            NoMetricsInfo.IsVisible = false;
            // PopulateElementInfo reads metrics.NodeBaseProxy without a null check, so any
            // non-null metrics must carry a node proxy.
            PopulateElementInfo(metrics);
            if (metrics.IsThirdParty)
            {
                MetricsInfo.IsVisible = true;
                treeDataGrid.IsVisible = false;
                // codeElement is read only here, so it must be non-null whenever IsThirdParty is
                // set. The element name is spliced between two separately localized fragments.
                MetricsInfo.Text = Localization.Loc("The code element ") + codeElement.Name + Localization.Loc(" is external, so no metrics available.");
            }
            else
            {
                MetricsInfo.IsVisible = false;
                treeDataGrid.IsVisible = true;

                // Holds every row to display, keyed by a metric slot name. When more than one kind
                // branch below matches, shared keys such as "mi" or "coverage" are overwritten by
                // the later branch.
                Dictionary<string, CCQueryRowResult> currentMetrics = new Dictionary<string, CCQueryRowResult>();
                // The theme is read once, when the tree is built. If Application.Current is null
                // the result is false and the light icons are used, and a later theme change only
                // takes effect on the next rebuild.
                bool isDarkTheme = Application.Current?.RequestedThemeVariant == ThemeVariant.Dark;

                string top100Icon = isDarkTheme ? "avares://XDepend.GUI/Assets/Dark/NodeIcon_Namespace.PNG" : "avares://XDepend.GUI/Assets/NodeIcon_Namespace.PNG";
                string graphicalIcon = isDarkTheme ? "avares://XDepend.GUI/Assets/Dark/graph.png" : "avares://XDepend.GUI/Assets/graph.png";
                string issueIcon = isDarkTheme ? "avares://XDepend.GUI/Assets/Dark/icons8-issue-58.png" : "avares://XDepend.GUI/Assets/icons8-issue-58.png";
                string coverageIcon = isDarkTheme ? "avares://XDepend.GUI/Assets/Dark/testing.png" : "avares://XDepend.GUI/Assets/testing.png";

                // Section rows are never added as keys in parentMap, which is what makes them the
                // root rows of the tree later on.
                CCQueryRowResult implSection = GetRowWithImg(Localization.Loc("Code Implementaton"), top100Icon);
                CCQueryRowResult designSection = GetRowWithImg(Localization.Loc("Code Design"), graphicalIcon);
                CCQueryRowResult issuesSection = GetRowWithImg(Localization.Loc("Debt and Issues"), issueIcon);
                CCQueryRowResult coverageSection = GetRowWithImg(Localization.Loc("Code Coverage"), coverageIcon);

                currentMetrics["section_code_impl"] = implSection;
                currentMetrics["section_code_design"] = designSection;
                currentMetrics["section_issues"] = issuesSection;
                currentMetrics["section_coverage"] = coverageSection;

                // Implementation metrics
                CCQueryRowResult loc = GetRow(Localization.Loc("LOC"), GetImplMetric(metrics, "LOC"));
                // The percent sign is appended unconditionally. A stored "23" displays as "23%",
                // while a missing "Comments" entry displays as just "%".
                CCQueryRowResult comments = GetRow(Localization.Loc("Comment %"), GetImplMetric(metrics, "Comments")+"%");
                currentMetrics["loc"] = loc;
                currentMetrics["comment"] = comments;

                // Maps each metric row to its section row, keyed by the row objects themselves. It
                // drives both the children selector of the expander column and the first-child
                // border rule.
                var parentMap = new Dictionary<CCQueryRowResult, CCQueryRowResult>{{loc, implSection}, {comments, implSection}};

                // Design metrics
                CCQueryRowResult ec = GetRow(Localization.Loc("Efferent Coupling"), GetDesignMetric(metrics, "EC"));
                CCQueryRowResult ac = GetRow(Localization.Loc("Afferent Coupling"), GetDesignMetric(metrics, "AC"));
                currentMetrics["ec"] = ec;
                currentMetrics["ac"] = ac;                

                parentMap[ec] = designSection;
                parentMap[ac] = designSection;

                CCQueryRowResult debt = GetRow(Localization.Loc("Technical Debt"), GetIssueMetric(metrics, "debt"));
                CCQueryRowResult rating = GetRow(Localization.Loc("Debt Rating"), GetIssueMetric(metrics, "rating"));
                CCQueryRowResult nbissues = GetRow(Localization.Loc("Nb Issues"), GetIssueMetric(metrics, "issues"));
                CCQueryRowResult critical = GetRow(Localization.Loc("Critical Issues"), GetIssueMetric(metrics, "critical"));
                CCQueryRowResult high = GetRow(Localization.Loc("High Issues"), GetIssueMetric(metrics, "high"));
                CCQueryRowResult medium = GetRow(Localization.Loc("Medium Issues"), GetIssueMetric(metrics, "medium"));
                CCQueryRowResult low = GetRow(Localization.Loc("Low Issues"), GetIssueMetric(metrics, "low"));
                currentMetrics["debt"] = debt;
                currentMetrics["debtRating"] = rating;
                currentMetrics["nbIssues"] = nbissues;
                currentMetrics["nbCriticalIssues"] = critical;
                currentMetrics["nbHighIssues"] = high;
                currentMetrics["nbMediumIssues"] = medium;
                currentMetrics["nbLowIssues"] = low;

                
                parentMap[debt] = issuesSection;
                parentMap[rating] = issuesSection;
                parentMap[nbissues] = issuesSection;
                parentMap[critical] = issuesSection;
                parentMap[high] = issuesSection;
                parentMap[medium] = issuesSection;
                parentMap[low] = issuesSection;
                

                // The kind blocks below are separate ifs, not else-ifs, so an element whose kind
                // carries several flags gets the rows of every matching block.
                if ((metrics.Kind & KindOfElement.Project) != 0)
                {
                    // Project elements add counts, maintainability, abstractness, instability and
                    // coverage rows. The namespace count is read from the "NbPackages" key.
                    CCQueryRowResult nbnamespaces = GetRow(Localization.Loc("Nb Namespaces"), GetImplMetric(metrics, "NbPackages"));
                    CCQueryRowResult nbtypes = GetRow(Localization.Loc("Nb Types"), GetImplMetric(metrics, "NbTypes"));
                    CCQueryRowResult nbmethods = GetRow(Localization.Loc("Nb Methods"), GetImplMetric(metrics, "NbMethods"));
                    CCQueryRowResult mi = GetRow(Localization.Loc("Maintainability"), GetImplMetric(metrics, "Maintainability"));
                    CCQueryRowResult abstractness = GetRow(Localization.Loc("Abstractness"), GetDesignMetric(metrics, "Abstractness"));
                    CCQueryRowResult instability = GetRow(Localization.Loc("Instability"), GetDesignMetric(metrics, "Instability"));
                    CCQueryRowResult coverage = GetRow(Localization.Loc("Covered Lines"), GetCoverageMetric(metrics, "Covered"));
                    CCQueryRowResult percentCoverage = GetRow(Localization.Loc("Coverage %"), GetCoverageMetric(metrics, "CoveragePercent"));
                    currentMetrics["nbnamespaces"] = nbnamespaces;
                    currentMetrics["nbtypes"] = nbtypes;
                    currentMetrics["nbmethods"] = nbmethods;
                    currentMetrics["mi"] = mi;
                    currentMetrics["abstractness"] = abstractness;
                    currentMetrics["instability"] = instability;
                    currentMetrics["coverage"] = coverage;
                    currentMetrics["percentCoverage"] = percentCoverage;                    

                    parentMap[nbnamespaces] = implSection;
                    parentMap[nbtypes] = implSection;
                    parentMap[nbmethods] = implSection;
                    parentMap[mi] = implSection;                   
                    parentMap[abstractness] = designSection;
                    parentMap[instability] = designSection;                   
                    parentMap[coverage] = coverageSection;
                    parentMap[percentCoverage] = coverageSection;
                }
                // Namespaces need exact equality, while custom groups match on their flag bit.
                // Both get type and method counts, maintainability and coverage, but no
                // abstractness or instability.
                if (metrics.Kind == KindOfElement.Namespace || ((metrics.Kind & KindOfElement.CustomGroup) != 0)) {
                    CCQueryRowResult nbtypes = GetRow(Localization.Loc("Nb Types"), GetImplMetric(metrics, "NbTypes"));
                    CCQueryRowResult nbmethods = GetRow(Localization.Loc("Nb Methods"), GetImplMetric(metrics, "NbMethods"));
                    CCQueryRowResult mi = GetRow(Localization.Loc("Maintainability"), GetImplMetric(metrics, "Maintainability"));                   
                    CCQueryRowResult coverage = GetRow(Localization.Loc("Covered Lines"), GetCoverageMetric(metrics, "Covered"));
                    CCQueryRowResult percentCoverage = GetRow(Localization.Loc("Coverage %"), GetCoverageMetric(metrics, "CoveragePercent"));
                    currentMetrics["nbtypes"] = nbtypes;
                    currentMetrics["nbmethods"] = nbmethods;
                    currentMetrics["mi"] = mi;
                    currentMetrics["coverage"] = coverage;
                    currentMetrics["percentCoverage"] = percentCoverage;

                    parentMap[nbtypes] = implSection;
                    parentMap[nbmethods] = implSection;
                    parentMap[mi] = implSection;                    
                    parentMap[coverage] = coverageSection;
                    parentMap[percentCoverage] = coverageSection;
                }

                // Types add a field count and a cohesion row. Cohesion is read from DesignData and
                // placed under the design section.
                if ((metrics.Kind & (KindOfElement.Class | KindOfElement.StructureType | KindOfElement.Type)) != 0)
                {
                    CCQueryRowResult nbfields = GetRow(Localization.Loc("Nb Fields"), GetImplMetric(metrics, "NbFields"));
                    CCQueryRowResult nbmethods = GetRow(Localization.Loc("Nb Methods"), GetImplMetric(metrics, "NbMethods"));
                    CCQueryRowResult mi = GetRow(Localization.Loc("Maintainability"), GetImplMetric(metrics, "Maintainability"));
                    CCQueryRowResult coverage = GetRow(Localization.Loc("Covered Lines"), GetCoverageMetric(metrics, "Covered"));
                    CCQueryRowResult percentCoverage = GetRow(Localization.Loc("Coverage %"), GetCoverageMetric(metrics, "CoveragePercent"));
                    CCQueryRowResult cohesion = GetRow(Localization.Loc("Cohesion(LCOMHS)"), GetDesignMetric(metrics, "cohesion"));
                    currentMetrics["nbfields"] = nbfields;
                    currentMetrics["nbmethods"] = nbmethods;
                    currentMetrics["mi"] = mi;                    
                    currentMetrics["coverage"] = coverage;
                    currentMetrics["percentCoverage"] = percentCoverage;
                    currentMetrics["cohesion"] = cohesion;

                    parentMap[nbfields] = implSection;
                    parentMap[nbmethods] = implSection;
                    parentMap[mi] = implSection;
                    parentMap[cohesion] = designSection;
                    parentMap[coverage] = coverageSection;
                    parentMap[percentCoverage] = coverageSection;
                }

                // Method-level metrics
                if ((metrics.Kind & (KindOfElement.Method | KindOfElement.Constructor | KindOfElement.Property | KindOfElement.Indexer | KindOfElement.Finalizer | KindOfElement.Operator | KindOfElement.Delegate)) != 0)
                {

                    // Member kinds such as methods, constructors, properties, indexers,
                    // finalizers, operators and delegates get CC, maintainability, parameter and
                    // local variable counts, and coverage rows.
                    CCQueryRowResult cc = GetRow(Localization.Loc("CC"), GetImplMetric(metrics, "CC"));
                    CCQueryRowResult mi = GetRow(Localization.Loc("Maintainability"), GetImplMetric(metrics, "Maintainability"));
                    CCQueryRowResult nbparams = GetRow(Localization.Loc("Nb Params"), GetImplMetric(metrics, "NbParams"));
                    CCQueryRowResult nbvars = GetRow(Localization.Loc("Nb Local Vars"), GetImplMetric(metrics, "NbLocalVars"));
                    CCQueryRowResult coverage = GetRow(Localization.Loc("Covered Lines"), GetCoverageMetric(metrics, "Covered"));
                    CCQueryRowResult percentCoverage = GetRow(Localization.Loc("Coverage %"), GetCoverageMetric(metrics, "CoveragePercent"));
                    currentMetrics["cc"] = cc;
                    currentMetrics["mi"] = mi;
                    currentMetrics["nbparams"] = nbparams;
                    currentMetrics["nbvars"] = nbvars;
                    currentMetrics["coverage"] = coverage;
                    currentMetrics["percentCoverage"] = percentCoverage;

                    parentMap[cc] = implSection;
                    parentMap[mi] = implSection;
                    parentMap[nbparams] = implSection;
                    parentMap[nbvars] = implSection;
                    parentMap[coverage] = coverageSection;
                    parentMap[percentCoverage] = coverageSection;
                }

                // Build HashSet of those that are the first child of each parent
                var firstChildren = new HashSet<CCQueryRowResult>();
                // Groups the children of each section in the order parentMap enumerates them, so
                // the first child is the first row mapped to that section. For the implementation
                // section that is loc, because it was inserted into parentMap first.
                var parentToChildren = new Dictionary<CCQueryRowResult, List<CCQueryRowResult>>();

                foreach (var kvp in parentMap)
                {
                    var child = kvp.Key;
                    var parent = kvp.Value;
                    if (!parentToChildren.ContainsKey(parent)) parentToChildren[parent] = new List<CCQueryRowResult>();
                    parentToChildren[parent].Add(child);
                }

                // Records the first child of each section. The metric template uses this set to
                // give that row no top border, since the header above it already draws a full box.
                foreach (var parent in parentToChildren.Keys)
                {
                    if (parentToChildren[parent].Count > 0)firstChildren.Add(parentToChildren[parent][0]);
                }


                // Get rows where no other row points to them as parent
                var rootRows = currentMetrics.Values.Where(row => !parentMap.ContainsKey(row)).ToList();

                // The roots are the rows that are never a child in parentMap, which here are the
                // four sections. They appear in the order currentMetrics enumerates them:
                // implementation, design, issues, then coverage.
                var dataSource = new HierarchicalTreeDataGridSource<CCQueryRowResult>(rootRows);
                // The expander column wraps a 200-pixel template column. Its children selector, at
                // the end, scans parentMap for entries whose parent is the row, so metric rows,
                // which are never parents, get an empty list and no expander.
                var indexColumn = new HierarchicalExpanderColumn<CCQueryRowResult>(
                    new TemplateColumn<CCQueryRowResult>(Localization.Loc("Metric"), new FuncDataTemplate<CCQueryRowResult>(
                    (row, _) =>
                    {
                        if (row != null)
                        {

                            // The header test relies on StringColumns[1] being non-null, which
                            // holds for values returned by the Get*Metric helpers and for icon
                            // paths.
                            bool isSectionHeader = row.StringColumns[1].StartsWith("avares");
                            bool isFirstChild = firstChildren.Contains(row);

                            // Headers get a full box. The first child of each section gets only
                            // side lines, with no top and no bottom. Every other child gets the
                            // sides plus a top line, but no bottom.
                            var borderThickness = isSectionHeader
                            ? new Thickness(1)
                            : isFirstChild
                                ? new Thickness(1, 0, 1, 0)
                                : new Thickness(1, 1, 1, 0);

                            var border = new Border
                            {
                                BorderBrush = ColorsManager.BorderBrushDefault,
                                BorderThickness = borderThickness,

                            };

                            var panel = new StackPanel
                            {
                                Orientation = Avalonia.Layout.Orientation.Horizontal,
                                Background = isSectionHeader ? ColorsManager.LightGray2 : ColorsManager.TransparentColor
                            };

                            // Metric rows share the dashboard bitmap. Header rows load their own
                            // icon from the URI in their value slot.
                            if (!isSectionHeader)
                            {
                                var img = new Image
                                {
                                    Source = BitmapManager.Dashboard,
                                    Width = 16,
                                    Height = 16,
                                    Margin = new Thickness(5, 0, 5, 0)
                                };
                                panel.Children.Add(img);
                            }
                            else
                            {
                                // A new Bitmap is decoded from the asset stream each time the
                                // template builds a header cell.
                                var img = new Image
                                {
                                    Source = new Bitmap(AssetLoader.Open(new Uri(row.StringColumns[1]))),
                                    Width = 16,
                                    Height = 16,
                                    Margin = new Thickness(5, 0, 5, 0)
                                };
                                panel.Children.Add(img);
                            }

                            var textBlock = new TextBlock
                            {
                                Text = row.NodeProxy?.Name ?? "",
                                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center,
                                FontWeight = isSectionHeader ? FontWeight.Bold : FontWeight.Normal,
                                Foreground = ColorsManager.TextPrimary
                            };
                            panel.Children.Add(textBlock);


                            border.Child = panel;
                            return border;
                        }
                        else
                        {
                            // A null row still gets a bordered, empty cell, so the grid lines stay
                            // continuous.
                            return new Border
                            {
                                BorderBrush = ColorsManager.BorderBrushDefault,
                                BorderThickness = new Thickness(1, 1, 1, 0),
                                Child = new TextBlock
                                {
                                    Text = "",
                                    VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
                                }
                            };
                        }
                    }), null, new GridLength(200)),
                    row => parentMap.Where(kvp => kvp.Value == row).Select(kvp => kvp.Key).ToList());


                // This value column has no children selector; nesting comes only from the expander
                // column it is added after.
                var valueColumn = new TemplateColumn<CCQueryRowResult>(
                    Localization.Loc("Value"),
                    new FuncDataTemplate<CCQueryRowResult>((row, _) =>
                    {
                        if (row != null)
                        {
                            string key = row.NodeProxy?.Name ?? "";
                            // The colour rules match the displayed label against the localized
                            // label text. They therefore depend on GetRow using exactly the same
                            // localized strings "Debt Rating" and "Maintainability".
                            bool isDebt = key == Localization.Loc("Debt Rating");
                            bool isMi = key == Localization.Loc("Maintainability");

                            string text = row.StringColumns[1]?.ToString() ?? "";
                            // Header rows carry an icon URI in the value slot, so their value cell
                            // is blanked.
                            if (text.StartsWith("avares")) text = "";

                            var valueBlock = new TextBlock
                            {
                                TextWrapping = TextWrapping.NoWrap,
                                Padding = new Thickness(3, 1, 3, 0),
                                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center,
                                HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Left,
                                Text = text
                            };

                            if (isDebt)
                            {
                                valueBlock.Foreground = ColorsManager.DebtForeColor(text);
                                valueBlock.Background = ColorsManager.DebtBackColor(text);
                            }
                            else if (isMi)
                            {
                                int value;
                                // Only whole-number text gets percent colours. "72" is coloured
                                // through GetPercentColor(72), while "72.5" or an empty value
                                // keeps the default look.
                                if (int.TryParse(text, out value))
                                {
                                    valueBlock.Background = ColorsManager.GetPercentColor(value);
                                    valueBlock.Foreground = ColorsManager.GetPercentForeColor(value);
                                }
                            }
                            else
                            {
                                valueBlock.Foreground = ColorsManager.TextPrimary;
                            }

                            return new Border
                            {
                                BorderBrush = ColorsManager.BorderBrushDefault,
                                BorderThickness = new Thickness(0, 0, 1, 1),
                                Padding = new Thickness(4, 2),
                                Child = valueBlock
                            };
                        }
                        else return null;
                    }));

                
                // Column order fixes the layout: the metric name with its expander comes first,
                // then the value.
                dataSource.Columns.Add(indexColumn);
                dataSource.Columns.Add(valueColumn);
                // Rows are expanded before the source is handed to the grid, so every section is
                // shown open.
                ExpandAllRows(dataSource);
                treeDataGrid.Source = dataSource;
            }
        }
    }

    /// <summary>
    /// Copies Rows into a list before looping, so that expanding a row, which can change the set of
    /// visible rows, does not disturb the enumeration. Each top-level row is then expanded
    /// recursively.
    /// </summary>
    public void ExpandAllRows(HierarchicalTreeDataGridSource<CCQueryRowResult> dataSource)
    {   
        if (dataSource != null && dataSource.Rows != null)
        {
            foreach (IRow row in dataSource.Rows.ToList())
            {
                if (row is HierarchicalRow<CCQueryRowResult> hierarchicalRow)
                {
                    ExpandRow(hierarchicalRow);
                }
            }
        }
    }

    internal static void ExpandRow(HierarchicalRow<CCQueryRowResult> node)
    {
        // Children is read only after IsExpanded is set. The null check covers a row that has no
        // children, and the recursion then opens every level below.
        node.IsExpanded = true;
        if (node.Children != null)
        {
            foreach (HierarchicalRow<CCQueryRowResult> child in node.Children)
            {
                ExpandRow(child);
            }
        }
    }
}
