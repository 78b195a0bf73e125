/*
 * Drives the main view's left sidebar: the feature tree, its item badges and its hover-to-expand
 * behaviour. Left clicks on tree items pass a component from m_ComponentsManager to
 * SetChildContent, and the call graph component is built once, after layout. The enable and
 * disable methods switch the tree items, the parent window's menus, the status bar and the startup
 * component together as a project loads. The counter helpers rebuild an item's header TextBlock as
 * a text Run followed by coloured count badges, and the two factories create items with a bitmap
 * or an icon-font glyph. The collapse handlers share _isPinned and _lastTreeWidth with Pin and
 * Unpin, switching between a 40-pixel bar and the full tree.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Media;
using Avalonia.Threading;
using LiveChartsCore.Drawing;
using LiveChartsCore.SkiaSharpView;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Newtonsoft.Json;
using SkiaSharp;
using Avalonia.Styling;
using Avalonia.Platform;
using GalveNo.API.Localization;
using GalveNo.GUI.Components;
using GalveNo.Helpers;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Primitives;
using IxlaVel;

namespace GalveNo.GUI
{
    public partial class MainView : UserControl, ITranslate
    {
        #region Event Handlers
        /// <summary>
        /// Shows the code insight component and then calls Init with null. It does this on every
        /// left click, so unlike the other items this view is re-initialised each time it is
        /// opened.
        /// </summary>
        private void CodeInsightItem_PointerPressed(object sender, PointerPressedEventArgs e)
        {
            var point = e.GetCurrentPoint(sender as Control);
            // Only the left button navigates. Right and middle presses fall through and leave the
            // current content unchanged.
            if (point.Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_ComponentsManager.GetCodeInsight(), true);
                 m_ComponentsManager.GetCodeInsight().Init(null);
            }
        }

        private void StartupItem_PointerPressed(object sender, PointerPressedEventArgs e)
        {
            var point = e.GetCurrentPoint(sender as Control);
            if (point.Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_ComponentsManager.GetStartup(), true);
            }
        }

        private void DashboardItem_PointerPressed(object sender, PointerPressedEventArgs e)
        {
            var point = e.GetCurrentPoint(sender as Control);
            if (point.Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_ComponentsManager.GetDashboard(), true);
            }
        }

        /// <summary>
        /// Async so it can yield to the dispatcher between showing the call graph and building it.
        /// The content switch happens right away, before the await.
        /// </summary>
        private async void CallGraphItem_PointerPressed(object sender, PointerPressedEventArgs e)
        {
            var point = e.GetCurrentPoint(sender as Control);
            if (point.Properties.IsLeftButtonPressed)
            {
                var callgraph = m_ComponentsManager.GetCallGraph();
                SetChildContent(callgraph, true);

                // Attendre que le rendu UI soit fini avant de construire le graphe
                await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Background);

                // The awaited empty callback runs at Background priority, below layout and render,
                // so queued layout work finishes first and InitGraph sees a measured control. The
                // isInitialized guard means the graph is built on the first visit only, and later
                // clicks reuse it.
                if (!callgraph.isInitialized)
                    callgraph.InitGraph();
            }
        }
        #endregion



        /// <summary>
        /// Puts the UI into its loading state. It does not touch logItem, codeToAnalyzeItem,
        /// analysisParentItem or the config sub-items such as generalConfigItem, so those keep
        /// whatever state they already had.
        /// </summary>
        private void DisableTreeviewItems()
        {
            skillsItem.IsEnabled = false;
            dashboardItem.IsEnabled = false;
            botItem.IsEnabled = false;
            promptItem.IsEnabled = false;
            refactorItem.IsEnabled = false;
            searchItem.IsEnabled = false;
            callGraphItem.IsEnabled = false;
            advancedCallGraphItem.IsEnabled = false;
            codeInsightItem.IsEnabled = false;
            workingSetItem.IsEnabled = false;
            qualityInsightSummaryItem.IsEnabled = false;
            ruleFilesItem.IsEnabled = false;
            metricsItem.IsEnabled = false;
            metricsResultsItem.IsEnabled = false;
            chartsItem.IsEnabled = false;
            chartsResultsItem.IsEnabled = false;
            triggerItem.IsEnabled = false;
            riskItem.IsEnabled = false;
            issuesItem.IsEnabled = false;
            rulesItem.IsEnabled = false;
            queriesItem.IsEnabled = false;
            queriesResultsItem.IsEnabled = false;
            gatesResultsItem.IsEnabled = false;
            gatesItem.IsEnabled = false;
            guiItem.IsEnabled = false;
            codeCityConfigItem.IsEnabled = false;
            queryItem.IsEnabled = false;
            configItem.IsEnabled = false;
            extensionsItem.IsEnabled = false;
            dsmItem.IsEnabled = false;
            treemapItem.IsEnabled = false;
            cityItem.IsEnabled = false;
            scopesItem.IsEnabled = false;
            analysisItem.IsEnabled = false;
            graphParentItem.IsEnabled = false;

            // Clearing IsProjectLoaded and calling DisableActions below keep the status bar in
            // step with the tree, so its actions cannot start work mid-load.
            LorvoraStatusBar.IsProjectLoaded = false;

            diffSummary.IsEnabled = false;

            // ParentWindow can be null, for example before the view is hosted. In that case only
            // the tree, status bar and startup component are disabled.
            if(ParentWindow != null)
            {
                ParentWindow.SearchMenu.IsEnabled = false;
                ParentWindow.ViewsMenu.IsEnabled = false;
                ParentWindow.GraphsMenu.IsEnabled = false;
                ParentWindow.AnalysisMenu.IsEnabled = false;
                ParentWindow.CodeCityMenu.IsEnabled = false;
                ParentWindow.SettingsMenu.IsEnabled = false;
            }


            // Lets the startup component lock its own controls for the same loading period.
            // EnableTreeviewItems and EnableTreeviewItemsForProjectOnly undo this through
            // EnableAfterLoading.
            m_ComponentsManager.GetStartup().DisableWhenLoading();

            LorvoraStatusBar.DisableActions();
        }

        /// <summary>
        /// Full enable once a project and its results are available. It covers every item
        /// DisableTreeviewItems turns off, plus the config sub-items, logItem, analysisParentItem
        /// and codeToAnalyzeItem.
        /// </summary>
        public void EnableTreeviewItems()
        {
            configItem.IsEnabled = true;
            generalConfigItem.IsEnabled = true;
            sonarConfigItem.IsEnabled = true;
            editorToolsItem.IsEnabled = true;
            reportingConfigItem.IsEnabled = true;
            pluginsConfigItem.IsEnabled = true;
            coverageConfigItem.IsEnabled = true;
            debtConfigItem.IsEnabled = true;
            extensionsItem.IsEnabled = true;
            dsmItem.IsEnabled = true;
            ruleFilesItem.IsEnabled = true;
            treemapItem.IsEnabled = true;
            cityItem.IsEnabled = true;
            promptItem.IsEnabled = true;
            refactorItem.IsEnabled = true;
            logItem.IsEnabled = true;
            scopesItem.IsEnabled = true;
            qualityInsightSummaryItem.IsEnabled = true;
            analysisItem.IsEnabled = true;
            skillsItem.IsEnabled = true;
            dashboardItem.IsEnabled = true;
            botItem.IsEnabled = true;
            searchItem.IsEnabled = true;
            callGraphItem.IsEnabled = true;
            advancedCallGraphItem.IsEnabled = true;
            codeInsightItem.IsEnabled = true;
            workingSetItem.IsEnabled = true;
            metricsItem.IsEnabled = true;
            metricsResultsItem.IsEnabled = true;
            chartsItem.IsEnabled = true;
            chartsResultsItem.IsEnabled = true;
            triggerItem.IsEnabled = true;
            riskItem.IsEnabled = true;
            issuesItem.IsEnabled = true;
            rulesItem.IsEnabled = true;
            queriesItem.IsEnabled = true;
            queriesResultsItem.IsEnabled = true;
            gatesResultsItem.IsEnabled = true;
            gatesItem.IsEnabled = true;
            guiItem.IsEnabled = true;
            codeCityConfigItem.IsEnabled = true;
            queryItem.IsEnabled = true;
            analysisParentItem.IsEnabled = true;
            graphParentItem.IsEnabled = true;


            LorvoraStatusBar.IsProjectLoaded = true;
            diffSummary.IsEnabled = true;
            // The menus are re-enabled only when a parent window exists, the same condition used
            // when they were disabled.
            if (ParentWindow != null)
            {
                ParentWindow.ViewsMenu.IsEnabled = true;
                ParentWindow.GraphsMenu.IsEnabled = true;
                ParentWindow.AnalysisMenu.IsEnabled = true;
                ParentWindow.CodeCityMenu.IsEnabled = true;
                ParentWindow.SettingsMenu.IsEnabled = true;
                ParentWindow.SearchMenu.IsEnabled = true;
            }

            codeToAnalyzeItem.IsEnabled = true;

            m_ComponentsManager.GetStartup().EnableAfterLoading();


            LorvoraStatusBar.EnableActions();
        }

        /// <summary>
        /// Partial enable that turns on only the configuration, rule, query, gate and metric
        /// definition items and codeToAnalyzeItem. Result views such as issuesItem, dashboardItem
        /// and callGraphItem stay disabled. The parent window menus, diffSummary and the status bar
        /// actions are left as they were.
        /// </summary>
        public void EnableTreeviewItemsForProjectOnly()
        {
            configItem.IsEnabled = true;
            generalConfigItem.IsEnabled = true;
            sonarConfigItem.IsEnabled = true;
            editorToolsItem.IsEnabled = true;
            reportingConfigItem.IsEnabled = true;
            pluginsConfigItem.IsEnabled = true;
            coverageConfigItem.IsEnabled = true;
            debtConfigItem.IsEnabled = true;
            metricsItem.IsEnabled = true;
            ruleFilesItem.IsEnabled = true;
            rulesItem.IsEnabled = true;
            queriesItem.IsEnabled = true;
            gatesItem.IsEnabled = true;
            guiItem.IsEnabled = true;
            codeCityConfigItem.IsEnabled = true;

            LorvoraStatusBar.IsProjectLoaded = true;

            codeToAnalyzeItem.IsEnabled = true;

            m_ComponentsManager.GetStartup().EnableAfterLoading();
        }

        #region Counters
        /// <summary>
        /// The issues badge comes from nbIssues. The three quality gate badges are counted from the
        /// FailGates, WarnGates and PassGates lists in DashboardData.DashboardGates, so that data
        /// must be filled before this is called.
        /// </summary>
        public void UpdateCountersAfterAnalysis(int nbIssues, int nbQG, int nbQueries, int nbMetrics)
        {
            UpdateItemCount(issuesItem, nbIssues, ColorsManager.LightPink2, Brushes.Black, Localization.Loc("IssuesSensitive"));

            // Badges appear in array order: fail, warn, pass. For example, 2 failing, 0 warning
            // and 5 passing gates give the label, an orange-red "2", then a green "5", because
            // zero counts are skipped. The casts give every tuple the same element types so the
            // array matches the badges parameter.
            UpdateItemCounts(gatesResultsItem, new[]
            {
                (DashboardData.DashboardGates.FailGates.Count,  (IImmutableSolidColorBrush)Brushes.OrangeRed,  (IImmutableSolidColorBrush)Brushes.White),
                (DashboardData.DashboardGates.WarnGates.Count,  (IImmutableSolidColorBrush)ColorsManager.LightPink2,  (IImmutableSolidColorBrush)Brushes.Black),
                (DashboardData.DashboardGates.PassGates.Count,  (IImmutableSolidColorBrush)Brushes.DarkSeaGreen,  (IImmutableSolidColorBrush)Brushes.Black),
            }, Localization.Loc("QualityGates"));
        }

        /// <summary>
        /// The header must be a StackPanel containing a TextBlock, as CreateTreeViewItem builds it.
        /// Any other header makes the call a silent no-op. The first TextBlock found is the one
        /// rewritten.
        /// </summary>
        private void UpdateItemCounts(TreeViewItem issueItem, (int count, IImmutableSolidColorBrush background, IImmutableSolidColorBrush foreground)[] badges, string baseText)
        {
            if (issueItem?.Header is not StackPanel panel) return;
            var textBlock = panel.Children.OfType<TextBlock>().FirstOrDefault();
            if (textBlock == null) return;

            // Clearing Inlines and Text before adding the Run makes repeated calls replace the
            // previous label and badges instead of appending to them.
            textBlock.Inlines.Clear();
            textBlock.Text = string.Empty;
            textBlock.Inlines.Add(new Run(baseText));

            // With a null or empty badge array, the item shows just the base text.
            if (badges == null || badges.Length == 0) return;

            foreach (var (count, brush, foregroundbrush) in badges)
            {
                // Zero or negative counts get no badge, so nothing appears for an empty category.
                if (count <= 0)
                    continue;

                var badge = new Border
                {
                    Background = brush,
                    CornerRadius = new CornerRadius(3),
                    Margin = new Thickness(3, 0, 0, 0),
                    Padding = new Thickness(4, 0),
                    Child = new TextBlock
                    {
                        Text = count.GetFormattedNumber(),
                        FontWeight = FontWeight.Bold,
                        Foreground = foregroundbrush,
                        VerticalAlignment = VerticalAlignment.Center
                    }
                };

                // InlineUIContainer lets the Border sit in the text flow, directly after the label
                // on the same line.
                textBlock.Inlines.Add(new InlineUIContainer { Child = badge });
            }
        }
        /// <summary>
        /// Single-badge form used for the issues item. It uses the same header lookup and reset,
        /// but a wider left margin of 6 instead of 3.
        /// </summary>
        private void UpdateItemCount(TreeViewItem issueItem, int issueCount, IImmutableSolidColorBrush brush, IImmutableSolidColorBrush foregroundbrush, string baseText)
        {
            if (issueItem?.Header is not StackPanel panel) return;
            var textBlock = panel.Children.OfType<TextBlock>().FirstOrDefault();
            if (textBlock == null) return;

            textBlock.Inlines.Clear();
            textBlock.Text = string.Empty;
            textBlock.Inlines.Add(new Run(baseText));

            // Ajouter le badge coloré seulement si le compte > 0
            if (issueCount > 0)
            {
                var badge = new Border
                {
                    Background = brush,
                    CornerRadius = new CornerRadius(3),
                    Margin = new Thickness(6, 0, 0, 0),
                    Padding = new Thickness(4, 0),
                    Child = new TextBlock
                    {
                        Text = issueCount.GetFormattedNumber(),
                        FontWeight = FontWeight.Bold,
                        Foreground = foregroundbrush,
                        VerticalAlignment = VerticalAlignment.Center
                    }
                };

                var uiContainer = new InlineUIContainer { Child = badge };
                textBlock.Inlines.Add(uiContainer);
            }
        }

        /// <summary>
        /// Replaces the header text with a plain label, which also removes any badges added by the
        /// counter methods.
        /// </summary>
        private void UpdateItemLabel(TreeViewItem treeviewItem, string label)
        {
            if (treeviewItem?.Header is not StackPanel panel) return;
            var textBlock = panel.Children.OfType<TextBlock>().FirstOrDefault();
            if (textBlock == null) return;

            textBlock.Inlines.Clear();
            textBlock.Text = string.Empty;
            textBlock.Inlines.Add(new Run(label));
        }
        #endregion

        #region Helpers
        private TreeViewItem CreateTreeViewItem(string text, string iconFilename, bool isEnabled = true, bool isSection = false, int imageSize = 16)
        {
            // Only an explicitly requested Dark variant picks the dark folder; Default or a null
            // Application counts as light. The theme is read once, so an existing item keeps its
            // icon after a theme change.
            var isDarkTheme = Avalonia.Application.Current?.RequestedThemeVariant == ThemeVariant.Dark;

            var image = iconFilename;
            if (!iconFilename.Contains("avares://XDepend.GUI"))
            {
                var path = isDarkTheme ? "Assets/Dark/" : "Assets/";
                image = "avares://XDepend.GUI/" + path + iconFilename;
            }

            Avalonia.Media.Imaging.Bitmap iconBitmap;
            try
            {
                iconBitmap = new Avalonia.Media.Imaging.Bitmap(AssetLoader.Open(new Uri(image)));
            }
            catch
            {
                // If the themed asset fails to open, the light Assets folder is tried. An
                // exception from this second attempt is not caught and reaches the caller.
                var fallback = "avares://XDepend.GUI/Assets/" + iconFilename;
                iconBitmap = new Avalonia.Media.Imaging.Bitmap(AssetLoader.Open(new Uri(fallback)));
            }

            return new TreeViewItem()
            {
                IsEnabled = isEnabled,
                Foreground = ColorsManager.TextPrimary,
                Header = new StackPanel()
                {
                    Orientation = Avalonia.Layout.Orientation.Horizontal,
                    Margin = isSection ? new Thickness(0, 0, 0, 5) : default,
                    Children =
                        {
                            new Image()
                            {
                                // The icon is bottom-aligned while the text is centred, and both
                                // use ColorsManager.TextPrimary for their colour.
                                Source = iconBitmap,
                                Width = imageSize,
                                Height = imageSize,
                                Margin = new Thickness(0, 0, 5, 0),
                                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Bottom
                            },
                            new TextBlock()
                            {
                                Text = text,
                                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center,
                                Foreground = ColorsManager.TextPrimary
                            }
                        }
                }
            };
        }


        /// <summary>
        /// Variant whose iconPath is the text of a glyph in the bundled Material Icons font, not a
        /// file path. The glyph is drawn at a fixed size of 30.
        /// </summary>
        private TreeViewItem CreateTreeViewItem2(string text, string iconPath, bool isEnabled = true, bool isSection = false, int imageSize = 28)
        {
            var image = new TextBlock()
            {
                Text = iconPath,
                FontFamily = "avares://XDepend.GUI/Assets/Fonts/#Material Icons",
                FontSize = 30,
                Margin = new Thickness(0, 0, 3, 0),
                Foreground = Brushes.Black
            };
            return new TreeViewItem()
            {
                IsEnabled = isEnabled,
                Header = new StackPanel()
                {
                    Orientation = Avalonia.Layout.Orientation.Horizontal,
                    Children =
                {
                    image,
                    new TextBlock()
                    {
                        Text = text,
                        VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
                    }
                }
                }
            };
        }
        #endregion

        #region Sidebar
        /// <summary>
        /// The button and the context-menu entries both route to Pin and Unpin, so the two stay
        /// consistent.
        /// </summary>
        private void PinButton_Click(object sender, RoutedEventArgs e) => Pin();

        private void UnpinButton_Click(object sender, RoutedEventArgs e) => Unpin();

        /// <summary>
        /// Hover-expand applies only while unpinned: it restores the column to _lastTreeWidth and
        /// swaps the collapsed bar for the tree. When pinned, the layout is left to Pin.
        /// </summary>
        private void CollapsedMenuBar_PointerEntered(object sender, PointerEventArgs e)
        {
            if (!_isPinned)
            {
                FeaturesTreeGrid.ColumnDefinitions[0].Width = _lastTreeWidth;
                TreeGrid.IsVisible = true;
                CollapsedMenuBar.IsVisible = false;
            }
        }

        /// <summary>
        /// Collapses to the 40-pixel bar when the pointer leaves the tree. This is the inverse of
        /// CollapsedMenuBar_PointerEntered.
        /// </summary>
        private void TreeGrid_PointerExited(object sender, PointerEventArgs e)
        {
            if (!_isPinned)
            {
                FeaturesTreeGrid.ColumnDefinitions[0].Width = new GridLength(40);
                TreeGrid.IsVisible = false;
                CollapsedMenuBar.IsVisible = true;
            }
        }

        /// <summary>
        /// Same collapse as TreeGrid_PointerExited, triggered by leaving the outer sidebar
        /// container.
        /// </summary>
        private void SidebarContainer_PointerExited(object sender, PointerEventArgs e)
        {
            if (!_isPinned)
            {
                FeaturesTreeGrid.ColumnDefinitions[0].Width = new GridLength(40);
                TreeGrid.IsVisible = false;
                CollapsedMenuBar.IsVisible = true;
            }
        }

        private void PinMenuItem_Click(object sender, RoutedEventArgs e) => Pin();

        private void UnpinMenuItem_Click(object sender, RoutedEventArgs e) => Unpin();

        /// <summary>
        /// Same as CollapsedMenuBar_PointerEntered, so moving over the bar also reopens the tree.
        /// It returns right away once the sidebar is pinned.
        /// </summary>
        private void CollapsedMenuBar_PointerMoved(object sender, PointerEventArgs e)
        {
            if (!_isPinned)
            {
                FeaturesTreeGrid.ColumnDefinitions[0].Width = _lastTreeWidth;
                TreeGrid.IsVisible = true;
                CollapsedMenuBar.IsVisible = false;
            }
        }

        /// <summary>
        /// Same collapse for the tree view itself, so whichever of the three sidebar elements
        /// reports the exit, the sidebar ends up collapsed.
        /// </summary>
        private void LorvoraTreeView_PointerExited(object sender, PointerEventArgs e)
        {
            if (!_isPinned)
            {
                FeaturesTreeGrid.ColumnDefinitions[0].Width = new GridLength(40);
                TreeGrid.IsVisible = false;
                CollapsedMenuBar.IsVisible = true;
            }
        }
        #endregion
    }
}
