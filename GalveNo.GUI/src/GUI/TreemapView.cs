/*
 * Drives the treemap view's floating mini toolbar, its popups (metrics, issues, call graph, source
 * browser, pin editor, quality index, city zones, news), and the metrics tooltip overlay with its
 * optional recommendations panel. Every toolbar action works on treemap.CurrentNodeBase, so a node
 * must be current before any of them runs. Pin records live in m_MainView.ConfigSettings and are
 * looked up by node id. Changes to the city follow one sequence: ShowSpinner, an empty await at
 * Render priority, then treemap.ModifyCity with CityData, and often m_MainView.SaveProject(false).
 */
using Look = GalveNo.API.CodeModel.KindOfElement;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Avalonia.Threading;
using Avalonia.VisualTree;
using LiveChartsCore;
using LiveChartsCore.Kernel;
using LiveChartsCore.Kernel.Events;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Avalonia;
using LiveChartsCore.SkiaSharpView.Drawing;
using LiveChartsCore.SkiaSharpView.Painting;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using GalveNo.API.CodeModel;
using GalveNo.API.Dashboard;
using GalveNo.API.Graph;
using GalveNo.API.Query;
using GalveNo.API.Treemap;
using GalveNo.CodeModel;
using GalveNo.GUI.Components;
using GalveNo.GUI.Settings;
using GalveNo.Helpers;

namespace GalveNo.GUI
{
    public partial class TreemapView : UserControl
    {
        /// <summary>
        /// Positions the toolbar next to the pointer and shows the pin or unpin action that matches
        /// the node's current pin state; the parent toolbar is hidden each time.
        /// </summary>
        public void ShowMiniToolbar(NodeBaseProxy node, Point localPos)
        {
                        HudCanvas.IsVisible = true;
            MiniToolbar.IsVisible = true;
            ParentMiniToolbar.IsVisible = false;


            // The name is set before measuring because its length changes the toolbar's desired
            // width.
            NodeNameText.Text = node.Name.ReduceString(25);
            // InvalidateMeasure followed by Measure(Size.Infinity) makes DesiredSize reflect the
            // new text now, rather than after the next layout pass; the placement below depends on
            // it.
            MiniToolbar.InvalidateMeasure();
            MiniToolbar.Measure(Size.Infinity);

            double toolbarHeight = MiniToolbar.DesiredSize.Height;
            double toolbarWidth = MiniToolbar.DesiredSize.Width;
            double containerHeight = this.Bounds.Height;
            double containerWidth = this.Bounds.Width;

            // The default spot is 10 px right of and below the pointer, flipping to the other side
            // of the pointer on an axis that would overflow.
            double x = localPos.X + 10;
            double y = localPos.Y + 10;

            // Worked example in an 800x600 view with a 200x40 toolbar and the pointer at
            // (700,580): y starts at 590, 590+40 > 600, so y = 580-40-10 = 530; likewise x goes
            // 710 → 700-200-10 = 490.
            if (y + toolbarHeight > containerHeight)
            {
                y = localPos.Y - toolbarHeight - 10;
            }

            if (x + toolbarWidth > containerWidth)
            {
                x = localPos.X - toolbarWidth - 10;
            }
            // The final clamp keeps a 5 px margin on all sides even after a flip; in the example x
            // stays in [5,595] and y in [5,555], so (490,530) is kept. If the toolbar is larger
            // than the view, Max wins and it sits at 5.
            x = Math.Max(5, Math.Min(x, containerWidth - toolbarWidth - 5));
            y = Math.Max(5, Math.Min(y, containerHeight - toolbarHeight - 5));

            Canvas.SetLeft(MiniToolbar, x);
            Canvas.SetTop(MiniToolbar, y);

            // A non-null pin record means the node is pinned; the pin and unpin buttons are then
            // made mutually exclusive.
            var existingPin = m_MainView.ConfigSettings.GetPinData(node.Id);
            bool isCurrentlyPinned = existingPin != null;

            PinElement.IsVisible = !isCurrentlyPinned;
            UnPinElement.IsVisible = isCurrentlyPinned;
            PinNoteBorder.IsVisible = isCurrentlyPinned;

            if (isCurrentlyPinned)
            {
                PinNoteTextDisplay.Text = existingPin.Note;
                // An empty or missing color leaves the note border with whatever brush it had
                // before.
                if (!string.IsNullOrEmpty(existingPin.Color))
                {
                    PinNoteBorder.BorderBrush = Brush.Parse(existingPin.Color);
                }
            }
        }
        /// <summary>
        /// Fetches metrics for the current node asynchronously and fills the metrics popup's
        /// property grid once they arrive.
        /// </summary>
        private void OnMetricClick(object sender, RoutedEventArgs e)
        {
            HideToolbar();
            MetricsPopup.IsOpen = true;

            var codeAppProxy = CCApplication.GetInstance().PlatformProxy;
            var currentNode = treemap.CurrentNodeBase;

            codeAppProxy.GetMetrics((int)currentNode.Id, (metricsData) =>
            {
                // The metrics callback is marshalled onto the UI thread with Post before any
                // control is touched.
                Dispatcher.UIThread.Post(() =>
                {
                    CodePropertyGrid.UpdatePropertyGrid(metricsData, treemap.CurrentNodeBase);
                });
            });
        }
        private void OnAgentClick(object sender, RoutedEventArgs e) { }
        private void OnTipsClick(object? sender, RoutedEventArgs e)
        {
            this.ShowInteractions_Click(sender, e);
        }
        /// <summary>
        /// Turns the search popup into a pin editor: every grid child moves to column 0 and the
        /// grid collapses to one 240-wide column, so only the pin form shows, anchored under the
        /// pin button.
        /// </summary>
        private void OnPinItClick(object sender, RoutedEventArgs e)
        {
            foreach (Control ctrl in PopupGrid.Children)
            {
                Grid.SetColumn(ctrl, 0);
            }
            PopupGrid.ColumnDefinitions = ColumnDefinitions.Parse("240");
            SearchPopup.PlacementTarget = PinElement;
            SearchArea.IsVisible = false;
            SearchPopup.Width = 260;
            SearchPopup.Height = 420;
            var element = treemap.CurrentNodeBase;
            // With no current node, the header reads "Nothing Selected" and the popup still opens.
            SelectedElementName.Text = element?.Name ?? "Nothing Selected";
            SearchPopup.IsOpen = true;
        }
        /// <summary>
        /// Removes the current node's pin record, rebuilds the city through ModifyCity with a null
        /// second argument, and saves the project. When the node has no pin, only the toolbar is
        /// hidden.
        /// </summary>
        private async void OnUnPinItClick(object? sender, RoutedEventArgs e)
        {
            HideToolbar();

            var existingNode = m_MainView.ConfigSettings.GetPinData(treemap.CurrentNodeBase.Id);
            if (existingNode != null)
            {
                m_MainView.ConfigSettings.CityData.PinDatas.Remove(existingNode);

                ShowSpinner("Updating the code city...");
                // Awaiting an empty callback at Render priority lets pending render work run, so
                // the spinner can appear before the synchronous ModifyCity call holds the UI
                // thread.
                await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);

                treemap.ModifyCity(this.CityData, null);

                m_MainView.SaveProject(false);
            }
        }

        /// <summary>
        /// Reopens the pin editor prefilled with the existing note and color, anchored to the
        /// clicked control; sender must be a Control for the cast to succeed. Unpinned nodes return
        /// before anything opens.
        /// </summary>
        private void OnModifyPinClick(object? sender, RoutedEventArgs e)
        {
            var element = treemap.CurrentNodeBase;
            var existingNode = m_MainView.ConfigSettings.GetPinData(element.Id);

            if (existingNode == null) return;

            SearchPopup.PlacementTarget = (Control)sender;
            SearchArea.IsVisible = false;
            PopupGrid.ColumnDefinitions = new ColumnDefinitions("240");
            SearchPopup.Width = 260;
            SearchPopup.Height = 420;

            SelectedElementName.Text = treemap.CurrentNodeBase.Name;

            PinNoteText.Text = existingNode.Note;

            SetComboBoxColorFromHex(existingNode.Color);

            SearchPopup.IsOpen = true;
            PinNoteText.Focus();
        }

        /// <summary>
        /// Selects the color item whose brush matches hex as #RRGGBB, ignoring case and alpha; e.g.
        /// a brush of (255,75,75) yields "#FF4B4B" and matches "#ff4b4b".
        /// </summary>
        private void SetComboBoxColorFromHex(string hex)
        {
            foreach (ComboBoxItem item in PinColorPicker.Items)
            {
                // Only items whose content is a Border with an immutable solid brush are compared.
                // With no match, including a null hex or an eight-digit value, the previous
                // selection stays.
                if (item.Content is Border b && b.Background is ImmutableSolidColorBrush brush)
                {
                    string itemHex = $"#{brush.Color.R:X2}{brush.Color.G:X2}{brush.Color.B:X2}";
                    if (itemHex.Equals(hex, StringComparison.OrdinalIgnoreCase))
                    {
                        PinColorPicker.SelectedItem = item;
                        break;
                    }
                }
            }
        }
        private void OnParentSourceClick(object sender, RoutedEventArgs e) { }
        private void OnParentMetricClick(object sender, RoutedEventArgs e) { }
        private void OnParentClick(object sender, RoutedEventArgs e)
        {
            ParentMiniToolbar.IsVisible = true;
        }
        private void OnNewsClick(object sender, RoutedEventArgs e)
        {
            NewsPopup.IsOpen = true;
        }
        /// <summary>
        /// Opens the quality index listing third-party methods together with how many methods call
        /// each one.
        /// </summary>
        private void OnThirdPartyClick(object sender, RoutedEventArgs e)
        {
            QualityIndexPopup.IsOpen = true;
            CityQualityIndex.UpdateWithQuery(@"from method in Methods
where method.IsThirdParty
select new { method,method.NbMethodsCallingMe }");
        }
        /// <summary>
        /// Picks the quality query for the current detail level: methods over 20 LOC, or types,
        /// namespaces or projects over 100 LOC. Any other level opens the popup and leaves the
        /// index's previous content unchanged.
        /// </summary>
        private void OnQAClick(object sender, RoutedEventArgs e)
        {
            QualityIndexPopup.IsOpen = true;
            if (m_CurrentDetailLevel == DetailLevel.Methods) CityQualityIndex.UpdateWithQuery(@"from m in Methods
where m.NbLinesOfCode > 20
select new { m,m.NbLinesOfCode,m.MaintainabilityIndex,Debt=m.Debt(),Rating=m.DebtRating(), m.CyclomaticComplexity,EC=m.NbMethodsCalled,AC=m.NbMethodsCallingMe,Comment=m.PercentageComment,
m.Level,Issues=m.AllIssuesCount()}");
            else if (m_CurrentDetailLevel == DetailLevel.Types) CityQualityIndex.UpdateWithQuery(@"from t in Types where t.NbLinesOfCode > 100 
select new { t,t.NbLinesOfCode,t.MaintainabilityIndex,Debt=t.Debt(),Rating=t.DebtRating(), EC=t.NbTypesUsed,AC=t.NbTypesUsingMe,Comment=t.PercentageComment,
Issues=t.AllIssuesCount()}");
            else if (m_CurrentDetailLevel == DetailLevel.Namespaces) CityQualityIndex.UpdateWithQuery(@"from t in Namespaces where t.NbLinesOfCode > 100 
select new { t,t.NbLinesOfCode,t.MaintainabilityIndex,Debt=t.Debt(),Rating=t.DebtRating(),Comment=t.PercentageComment,
Issues=t.AllIssuesCount()}");
            else if (m_CurrentDetailLevel == DetailLevel.Projects) CityQualityIndex.UpdateWithQuery(@"from t in Projects where t.NbLinesOfCode > 100 
select new { t,t.NbLinesOfCode,t.MaintainabilityIndex,Debt=t.Debt(),Rating=t.DebtRating(), EC=t.NbTypesUsed,AC=t.NbTypesUsingMe,Comment=t.PercentageComment,
Issues=t.AllIssuesCount()}");
        }
        /// <summary>
        /// The tour flyout is hidden before the guide window opens, so the two don't overlap.
        /// </summary>
        private void OpenFieldGuide_Click(object? sender, RoutedEventArgs e)
        {
            btnStartZenithTour.Flyout?.Hide();
            var guideWin = new CityFieldGuide(this);
            guideWin.Show();
        }
        private void OnGraphClick(object sender, RoutedEventArgs e)
        {
            PopulateCallGraph();
        }
        private void OnIssueClick(object sender, RoutedEventArgs e)
        {
            HideToolbar();
            IssuesPopup.IsOpen = true;
            CodeIssuesSummary.PopulateIssues(treemap.CurrentNodeBase, true, true, true);
        }
        private void OnParentGraphClick(object sender, RoutedEventArgs e)
        {
            PopulateCallGraph();
        }
        private void OnParentIssueClick(object sender, RoutedEventArgs e)
        {
            HideToolbar();
            IssuesPopup.IsOpen = true;
            CodeIssuesSummary.PopulateIssues(treemap.CurrentNodeBase, true, true, true);
        }
        private void OnCloseCallGraphPopup(object sender, RoutedEventArgs e)
        {
            CallGraphPopup.IsOpen = false;
        }
        private void OnCloseIssuesPopup(object sender, RoutedEventArgs e)
        {
            IssuesPopup.IsOpen = false;
        }
        private void OnCloseMetricsPopup(object sender, RoutedEventArgs e)
        {
            MetricsPopup.IsOpen = false;
        }
        private void OnCloseSummaryPopup(object sender, RoutedEventArgs e)
        {
            SummaryPopup.IsOpen = false;
        }
        private void OnCloseSourceBrowserPopup(object sender, RoutedEventArgs e)
        {
            SourceBrowserPopup.IsOpen = false;
        }
        /// <summary>
        /// Opens the call-graph popup and centres it on the current node. The CallGraph control is
        /// created only on the first call and reused afterwards.
        /// </summary>
        private async void PopulateCallGraph()
        {
            CallGraphPopup.IsOpen = true;
            CallGraphContainer.IsVisible = true;
            HideToolbar();

            if (_callGraphControl == null)
            {
                _callGraphControl = new CallGraph(m_MainView)
                {
                    HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Stretch,
                    VerticalAlignment = Avalonia.Layout.VerticalAlignment.Stretch,
                    Name = "CallGraph"
                };

                // First-time setup runs in a fixed order: hide extra bars, yield a render pass,
                // InitGraph, attach to the container, yield, InitGraph again, yield. InitGraph
                // therefore runs both before and after the control is in the visual tree.
                _callGraphControl.HideExtraBars();

                await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
                _callGraphControl.InitGraph();

                CallGraphContainer.Child = _callGraphControl;

                await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
                _callGraphControl.InitGraph();
                await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);

            }

            // The current node is both the only seed and the focused node, and direct dependencies
            // are shown through GraphDep.DirectAll.
            _callGraphControl.UpdateGraphFromNodes(
                new List<int>() { treemap.CurrentNodeBase.Id },
                treemap.CurrentNodeBase.Id,
                false,
                GraphDep.DirectAll);
        }
        /// <summary>
        /// Does nothing when no node is current; otherwise opens the source browser on it and hides
        /// the toolbar.
        /// </summary>
        private void OnSourceClick(object sender, RoutedEventArgs e)
        {
            if (treemap.CurrentNodeBase != null)
            {
                OpenSourceBrowser(treemap.CurrentNodeBase);
                HideToolbar();
            }
        }
        private void OnDependenciesClick(object sender, RoutedEventArgs e) { }
        /// <summary>
        /// Requests the current node's metrics and shows them as a tooltip at the point that would
        /// centre a 600x350 box.
        /// </summary>
        private void OnInfoClick(object sender, RoutedEventArgs e)
        {
            if (treemap.CurrentNodeBase != null)
            {
                var viewPortW = this.Bounds.Width;
                var viewPortH = this.Bounds.Height;

                double popupW = 600;
                double popupH = 350;

                // E.g. a 1000x700 view gives (200,175); in a view smaller than the box, the
                // coordinates go negative.
                double centerX = (viewPortW - popupW) / 2;
                double centerY = (viewPortH - popupH) / 2;

                var centerPos = new Point(centerX, centerY);

                var codeAppProxy = CCApplication.GetInstance().PlatformProxy;

                // centerPos is computed before the request, so a resize while waiting does not
                // move the tooltip.
                codeAppProxy.GetMetrics(treemap.CurrentNodeBase.Id, metricsData =>
                {
                    DisplayTooltip(metricsData, centerPos);
                });

                HideToolbar();
            }
        }
        private void OnDepClick(object sender, RoutedEventArgs e)
        {

        }

        public void OpenSourceBrowser(NodeBaseProxy elementData)
        {
            SourceBrowserPopup.IsOpen = true;
            sourceBrowser.BrowseSource(elementData);
        }
        private void CloseSourceBrowser(object sender, RoutedEventArgs e)
        {
            SourceBrowserPopup.IsOpen = false;
        }

        /// <summary>
        /// Refreshes the sidebar's property grid, dependencies and issues for the element in
        /// metricsData. When the sidebar is hidden, or the data is null, nothing is updated.
        /// </summary>
        public void ShowDetails(CCMetricData metricsData)
        {
            if (metricsData == null || !SidebarPanel.IsVisible) return;

            propertyGrid.UpdatePropertyGrid(metricsData, metricsData.NodeBaseProxy);
            PopulateDependencies(metricsData.NodeBaseProxy);
            issuesSummary.PopulateIssues(metricsData.NodeBaseProxy,true, true, true);
        }

        /// <summary>
        /// Reading .Value requires the overlay toggle to hold a definite state; a null IsChecked
        /// throws InvalidOperationException.
        /// </summary>
        public bool IsInfoActivated()
        {
            return btnToggleOverlay.IsChecked.Value;
        }
        private void CloseTooltip_Click(object sender, RoutedEventArgs e)
        {
            TreemapOverlay.IsVisible = false;
        }
        /// <summary>
        /// Rebuilds the recommendation text from scratch. It adds one colored pair of runs per
        /// threshold crossed, then a one-line metrics summary. Values that are absent or fail to
        /// parse add no line.
        /// </summary>
        public void PopulateRecommendationPanel(CCMetricData? metrics)
        {
            if (metrics == null) return;

            RecommendationText.Inlines.Clear();

            AppendRecommendationRun("ANALYSIS:\n", "#FFD700", true);

            // Kind is compared for equality here, unlike the flag tests elsewhere, so only exact
            // method or type kinds get the size advice: methods over 50 LOC, types over 500.
            if (metrics.ImplementationData.TryGetValue("LOC", out var locStr) && int.TryParse(locStr, out int loc))
            {
                if ((long)metrics.Kind == (long)Look.CCMethod && loc > 50)
                {
                    AppendRecommendationRun("• Method is too large. ", "#FF4B4B");
                    AppendRecommendationRun($"({loc} LOC). Split into smaller, functional units.\n", "#DCDCDC");
                }
                else if ((long)metrics.Kind == (long)Look.CCType && loc > 500)
                {
                    AppendRecommendationRun("• Large Class detected. ", "#FF4B4B");
                    AppendRecommendationRun($"({loc} LOC). Consider splitting into multiple classes (SRP).\n", "#DCDCDC");
                }
            }

            // double.TryParse here uses the current culture; a cohesion above 0.8 adds the
            // cohesion warning.
            if (metrics.DesignData.TryGetValue("cohesion", out var cohStr) && double.TryParse(cohStr, out double coh))
            {
                if (coh > 0.8)
                {
                    AppendRecommendationRun("• Poor Cohesion (LCOM). ", "#F39C12");
                    AppendRecommendationRun("Class handles too many unrelated responsibilities.\n", "#DCDCDC");
                }
            }

            // Thresholds: cyclomatic complexity over 20, efferent coupling over 15, and any
            // positive count of critical, high or medium issues. Each crossed threshold adds its
            // own line.
            if (metrics.ImplementationData.TryGetValue("CC", out var ccStr) && int.TryParse(ccStr, out int cc))
            {
                if (cc > 20)
                {
                    AppendRecommendationRun("• High Cyclomatic Complexity. ", "#FF4B4B");
                    AppendRecommendationRun("Logic is too branchy. Simplify conditions.\n", "#DCDCDC");
                }
            }
            if (metrics.DesignData.TryGetValue("EC", out var ecStr) && int.TryParse(ecStr, out int ec))
            {
                if (ec > 15)
                {
                    AppendRecommendationRun("• High Efferent Coupling. ", "#F39C12");
                    AppendRecommendationRun("Too many dependencies. Use interfaces/DI.\n", "#DCDCDC");
                }
            }

            if (metrics.IssuesData.TryGetValue("critical", out var critStr) && int.TryParse(critStr, out int crit) && crit > 0)
            {
                AppendRecommendationRun($"• {crit} Critical Issues. ", "#FF4B4B", true);
                AppendRecommendationRun("Security or stability risk. Fix immediately.\n", "#DCDCDC");
            }

            if (metrics.IssuesData.TryGetValue("high", out var highStr) && int.TryParse(highStr, out int high) && high > 0)
            {
                AppendRecommendationRun($"• {high} High Severity Issues. ", "#F39C12", true);
                AppendRecommendationRun("Significant technical debt. Plan fix soon.\n", "#DCDCDC");
            }

            if (metrics.IssuesData.TryGetValue("medium", out var medStr) && int.TryParse(medStr, out int med) && med > 0)
            {
                AppendRecommendationRun($"• {med} Medium Issues. ", "#3EB4FF", true);
                AppendRecommendationRun("Code quality improvements recommended.\n", "#DCDCDC");
            }

            // Coverage is judged only when a "Covered" value exists and is non-empty, since
            // GetSafeVal returns "" here for a missing key. "42%" trims to 42, which is below 50
            // and is flagged; a decimal such as "42.5%" fails int parsing and adds nothing.
            if (metrics.CoverageData.TryGetValue("CoveragePercent", out var covStr) && GetSafeVal(metrics.CoverageData, "Covered", "") != "" && int.TryParse(covStr.TrimEnd('%'), out int cov))
            {
                if (cov < 50)
                {
                    AppendRecommendationRun($"• Low Coverage ({cov}%). ", "#C0392B");
                    AppendRecommendationRun("Add unit tests for this element.\n", "#DCDCDC");
                }
            }

            // A missing LOC, issues or rating shows as "--" in the summary.
            RecommendationText.Inlines.Add(new LineBreak());
            AppendRecommendationRun("METRICS SUMMARY:\n", "#88FFFFFF", true); 
            AppendRecommendationRun("LOC: " + GetSafeVal(metrics.ImplementationData, "LOC") + " | ", "#3EB4FF");
            AppendRecommendationRun("Issues: " + GetSafeVal(metrics.IssuesData, "issues") + " | ", "#3EB4FF");
            AppendRecommendationRun("Rating: " + GetSafeVal(metrics.IssuesData, "rating"), "#3EB4FF");
        }

        /// <summary>
        /// Shows a signed change figure, or hides the text block for "", "0" or "0%" only; any
        /// other string, such as "0.0", is shown. Unsigned values get a leading "+", so "12"
        /// becomes "+12".
        /// </summary>
        private void UpdateDiffUI(TextBlock textBlock, string diffValue, bool? isInverted)
        {
            if (string.IsNullOrEmpty(diffValue) || diffValue == "0" || diffValue == "0%")
            {
                textBlock.IsVisible = false;
                return;
            }

            textBlock.IsVisible = true;
            textBlock.Text = (diffValue.StartsWith("+") || diffValue.StartsWith("-")) ? diffValue : "+" + diffValue;

            bool isPositive = !textBlock.Text.StartsWith("-");

            // isInverted picks the color: null gives a neutral cyan; true makes an increase red
            // and a decrease green; false makes an increase green and a decrease red.
            if (isInverted == null)
                textBlock.Foreground = new SolidColorBrush(Color.FromRgb(0, 212, 255));
            else if (isInverted == true)
                textBlock.Foreground = new SolidColorBrush(isPositive ? Color.FromRgb(255, 75, 75) : Color.FromRgb(0, 255, 65));
            else
                textBlock.Foreground = new SolidColorBrush(isPositive ? Color.FromRgb(0, 255, 65) : Color.FromRgb(255, 75, 75));
        }
        /// <summary>
        /// A null dictionary and a missing key both return fallback, so callers choose what an
        /// absent metric displays, such as "--", "0" or "".
        /// </summary>
        private string GetSafeVal(Dictionary<string, string>? dict, string key, string fallback = "--")
        {
            if (dict == null) return fallback;
            return dict.TryGetValue(key, out var val) ? val : fallback;
        }
        /// <summary>
        /// Fills and places the metrics tooltip for one element. A connection entry switches the
        /// tooltip to the connection view; otherwise the section visibility follows the element's
        /// kind bits, and each metric is shown with its change badge.
        /// </summary>
        public void ShowTreemapOverlay(CCMetricData metricsData, Point localPos, bool force = false , bool showRecommandations = false)
        {
            // The connection section is set before the null check below and shows only the first
            // connection.
            if (metricsData?.Connections != null && metricsData.Connections.Count > 0)
            {
                MetricsTooltip.IsVisible = false;
                ConnectionSection.IsVisible = true;
                var conn = metricsData.Connections.First();
                TxtSourceProject.Text = conn.Source.Name;
                TxtTargetProject.Text = conn.Target.Name;
            }
            else
            {
                MetricsTooltip.IsVisible = true;
                ConnectionSection.IsVisible = false;
            }
                if (metricsData == null || metricsData.NodeBaseProxy == null) return;

            // In 3D with the overlay toggle off, the overlay is hidden unless force is set. A null
            // IsChecked does not equal false, so that state passes through.
            if (btnToggleOverlay.IsChecked == false && !force && this.Is3D)
            {
                TreemapOverlay.IsVisible = false;
                return;
            }
            if(showRecommandations)
            {
                RecommendationsBorder.IsVisible = true;
                PopulateRecommendationPanel(metricsData);
            }
            else RecommendationsBorder.IsVisible = false;

            long kindOfNode = (long)metricsData.NodeBaseProxy.KindOfNode;
            // Kinds are tested as bit flags. A node whose name contains "_Globals" is treated as a
            // type even without the type bit.
            bool isCode = (kindOfNode & (long)Look.CCType) != 0 || metricsData.NodeBaseProxy.Name.Contains("_Globals");
            bool isNSpace = (kindOfNode & (long)Look.CCNamespace) != 0;
            bool isProject = (kindOfNode & (long)Look.CCProject) != 0;

            // Visibility matrix: types hide the type section; namespaces hide the type and
            // namespace sections; projects hide all three; other kinds, such as methods, show all
            // three.
            TypeData.IsVisible = !isCode;
            NamespaceData.IsVisible = true;
            ProjectData.IsVisible = true;

            if (isNSpace)
            {
                TypeData.IsVisible = false;
                NamespaceData.IsVisible = false;
            }
            else if (isProject)
            {
                TypeData.IsVisible = false;
                NamespaceData.IsVisible = false;
                ProjectData.IsVisible = false;
            }

            TreemapOverlay.IsVisible = true;
            TooltipImage.Source = BitmapManager.GetBitmap(metricsData.Kind);
            ElementName.Text = (metricsData.NodeBaseProxy?.Name ?? "Unknown").ReduceString(30);

            var implData = metricsData.ImplementationData;
            var issueData = metricsData.IssuesData;
            var designData = metricsData.DesignData;

            TooltipLoc.Text = GetSafeVal(implData, "LOC");
            TooltipMI.Text = GetSafeVal(implData, "Maintainability");
            TooltipComments.Text = GetSafeVal(implData, "Comments");
            // Containers (types, namespaces, projects) show a method count in the CC slot and
            // relabel it; other kinds show cyclomatic complexity.
            TooltipCC.Text = (isCode || isProject || isNSpace) ? GetSafeVal(implData, "NbMethods") : GetSafeVal(implData, "CC");
            TooltipCCLabel.Text = (isCode || isProject || isNSpace) ? "METHODS" : "CC";
            TooltipIssues.Text = GetSafeVal(issueData, "issues");
            TooltipDebt.Text = GetSafeVal(issueData, "debt");
            TooltipRating.Text = GetSafeVal(issueData, "rating");
            TooltipEC.Text = GetSafeVal(designData, "EC");

            // Diff keys default to "0", so a missing diff hides its badge. Issues, coupling and
            // complexity rises show red; maintainability and comment rises show green; LOC and
            // method-count changes stay neutral.
            UpdateDiffUI(TooltipLocDiff, GetSafeVal(implData, "LOCDiff", "0"), null);
            UpdateDiffUI(TooltipMIDiff, GetSafeVal(implData, "MaintainabilityDiff", "0"), false);
            UpdateDiffUI(TooltipIssuesDiff, GetSafeVal(issueData, "IssuesDiff", "0"), true);
            UpdateDiffUI(TooltipECDiff, GetSafeVal(designData, "ECDiff", "0"), true);
            UpdateDiffUI(TooltipCommentsDiff, GetSafeVal(implData, "CommentsDiff", "0"), false);

            string ccDiffKeyName = (isCode || isProject || isNSpace) ? "NbMethodsDiff" : "CCDiff";
            UpdateDiffUI(TooltipCCDiff, GetSafeVal(implData, ccDiffKeyName, "0"), (isCode || isProject || isNSpace) ? null : true);

            // A missing maintainability falls back to "0", which parses and takes the color for 0;
            // a non-integer value such as "72.5" fails parsing and leaves the previous colors.
            if (int.TryParse(GetSafeVal(implData, "Maintainability", "0"), out int miScore))
            {
                TooltipMI.Background = ColorsManager.GetPercentColor(miScore);
                TooltipMI.Foreground = ColorsManager.GetPercentForeColor(miScore);
            }

            // Rating colors default to "A" when the rating is absent, while the rating text shows
            // "--".
            string rating = GetSafeVal(issueData, "rating", "A");
            TooltipRating.Foreground = ColorsManager.DebtForeColor(rating);
            TooltipRating.Background = ColorsManager.DebtBackColor(rating);

            // The method bit is read from metricsData.Kind, but the other kind tests use
            // NodeBaseProxy.KindOfNode. An empty namespace is shown as "Global Namespace".
            if (((long)metricsData.Kind & (long)Look.CCMethod) != 0)
            {
                ProjectName.Text = metricsData.Project;
                NamespaceName.Text = (metricsData.Namespace == "") ? "Global Namespace" : metricsData.Namespace;
                TypeName.Text = metricsData.Type;
            }
            else if (isCode)
            {
                ProjectName.Text = metricsData.Project;
                NamespaceName.Text = (metricsData.Namespace == "") ? "Global Namespace": metricsData.Namespace;
            }
            else if (isNSpace)
            {
                ProjectName.Text = metricsData.Project;
            }

            TreemapOverlay.IsVisible = true;
            // The tooltip sits 10 px right of and below localPos, with no overflow check, unlike
            // the mini toolbar.
            Canvas.SetLeft(TooltipBorder, localPos.X + 10);
            Canvas.SetTop(TooltipBorder, localPos.Y + 10);

        }

        /// <summary>
        /// Removes only children whose string Tag starts with "Scope_"; children with other or
        /// non-string tags stay.
        /// </summary>
        public void ClearScopeZones()
        {
            // Iterating from the end keeps RemoveAt from shifting children that have not been
            // checked yet.
            for (int i = ZonesPanel.Children.Count - 1; i >= 0; i--)
            {
                var child = ZonesPanel.Children[i];
                var tag = child?.Tag as string;
                if (tag != null && tag.StartsWith("Scope_"))
                {
                    ZonesPanel.Children.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// The scope buttons are cleared before being re-added, so reopening the popup doesn't
        /// stack a second set of buttons from a previous open.
        /// </summary>
        private void OnCityzonesClick(object sender, RoutedEventArgs e)
        {
            ClearScopeZones();
            foreach (var scope in m_MainView.ConfigSettings.Scopes)
            {
                AddScopeZoneButton(scope.Name, "avares://XDepend.GUI/Assets/criticalzone.png");
            }
            CityZonesPopup.IsOpen = true;
        }
        private void OnGithubConnectorClick(object? sender, RoutedEventArgs e)
        {
            btnConnectors.Flyout?.Hide();
        }

        private void OnSonarConnectorClick(object? sender, RoutedEventArgs e)
        {
            btnConnectors.Flyout?.Hide();
        }

        /// <summary>
        /// Each connector handler hides the connectors flyout; the SARIF and coverage handlers open
        /// their configuration views first.
        /// </summary>
        private void OnSarifConnectorClick(object? sender, RoutedEventArgs e)
        {
            m_MainView.ShowIssuesConfig();
            btnConnectors.Flyout?.Hide();
        }

        private void OnCoverageConnectorClick(object? sender, RoutedEventArgs e)
        {
            m_MainView.ShowCoverageConfig();
            btnConnectors.Flyout?.Hide();
        }

        /// <summary>
        /// Sets the active city zone and rebuilds the city with the current 3D mode, then closes
        /// the zone popup. Passing e marks the event handled; null is allowed for calls that don't
        /// come from an event.
        /// </summary>
        private async Task UpdateCityZone(string zoneName, RoutedEventArgs? e)
        {
            ShowSpinner("Updating the code city...");
            // The city title gets the zone appended in parentheses, e.g. "Shop(Core)". For "All"
            // the title is left unchanged, so any previous zone suffix remains.
            if (zoneName != "All") CityName.Text = m_DashboardData.DashboardSummary.ProjectName + "(" + zoneName + ")";
            await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);

            CityData.CityZone = zoneName;
            CityData.Is3D = Is3D;
            treemap.ModifyCity(CityData);
            CityZonesPopup.IsOpen = false;
            if (e != null) e.Handled = true;
        }

        /// <summary>
        /// Switches the city into LOC-diff mode with modified code highlighted. Markers are updated
        /// before the rebuild, and the project is saved afterwards.
        /// </summary>
        private async void DiffLoc_Click(object? sender, RoutedEventArgs e)
        {
            ShowSpinner("Updating the code city...");
            await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);

            CityData.DiffMetricType = DiffMetricType.Loc;
            CityData.ShowModifiedCode = true;

            UpdateMarkers();
            treemap.ModifyCity(CityData);
            m_MainView.SaveProject(false);
        }
    }
}
