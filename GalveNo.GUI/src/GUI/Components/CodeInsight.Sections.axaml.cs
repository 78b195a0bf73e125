/*
 * Drives the sections of the code-insight panel for whichever node is selected in the code tree. A
 * selection change records navigation history and clears the per-tab initialized flags. It then
 * asks the platform proxy for insight data, and the callback decides, by the node's kind, which
 * tabs stay visible and which description inlines fill the details text. Each Activate method
 * hides every content panel and then shows one panel and marks its tab, so only one content area
 * is visible at a time. The section buttons scroll the outer viewer to a section, and the
 * maintainability chart is built from the five band counts in the insight data.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Media;
using LiveChartsCore;
using LiveChartsCore.ConditionalDraw;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using LoadingIndicators.Avalonia;
using SkiaSharp;
using System;
using System.Threading.Tasks;
using GalveNo.API.CodeInsight;
using GalveNo.API.CodeModel;
using GalveNo.CodeModel;
using GalveNo.GUI.Components;
using GalveNo.Helpers;

namespace GalveNo.GUI.Components
{
    public partial class CodeInsight : UserControl
    {
        /// <summary>
        /// Puts the target's top-left corner at the top-left of the view by mapping the target's
        /// origin into the scroll content's coordinates and using that point as the new offset; for
        /// example, a section at (0, 640) inside the content sets the offset to (0, 640).
        /// </summary>
        public void ScrollToComponent(Control target)
        {
            // TranslatePoint needs a Control to map into; if the content is not one, nothing
            // happens at all, not even the blink.
            var scrollControl = CodeInsightScroll.Content as Control;

            if (scrollControl is not null)
            {
                var relativePos = target.TranslatePoint(new Avalonia.Point(0, 0), scrollControl);

                // Only Border targets blink, and they blink before the scroll; other controls are
                // just scrolled to.
                if (target is Border searchedBorder)
                {
                    ControlsHelper.BlinkBorder(searchedBorder);
                }

                // TranslatePoint yields null when the two controls have no common visual tree, for
                // instance when the target is not attached; the offset then stays where it was.
                if (relativePos is not null)
                {
                    CodeInsightScroll.Offset = new Avalonia.Vector(relativePos.Value.X, relativePos.Value.Y);
                }
            }
        }

        /// <summary>
        /// Draws five columns, one per maintainability-index band, counting the types of a container
        /// or the methods of a type in each. M1..M5
        /// must follow the same order as the axis labels.
        /// </summary>
        void DrawTypeMaintainabilityGraph(GalveNo.API.CodeInsight.CodeInsightData codeInsightData)
        {
            // One paint per maintainability band, lowest band first; the point-measured callback
            // picks from this array by column index, so its order must match the values and the
            // labels.
            var paints = new SolidColorPaint[]
            {
                new SolidColorPaint(SKColor.Parse("#EC5E69")),
                new SolidColorPaint(SKColor.Parse("#FD832A")),
                new SolidColorPaint(SKColor.Parse("#ffde1a")),
                new SolidColorPaint(SKColor.Parse("#01B969")),
                new SolidColorPaint(SKColor.Parse("#238b45"))
            };

            int m1 = codeInsightData.M1;
            int m2 = codeInsightData.M2;
            int m3 = codeInsightData.M3;
            int m4 = codeInsightData.M4;
            int m5 = codeInsightData.M5;

            maintainabilityChart.Series = new ISeries[]
                {
                    new ColumnSeries<double>
                    {
                        Name = "Methods Count",
                        IsVisibleAtLegend = false,
                        Values = new double[] { m1, m2, m3, m4, m5  },
                    }
                    .OnPointMeasured(point =>
                    {
                        // The callback runs per measured point, and a point can arrive without its
                        // visual shape yet; such points are skipped rather than painted.
                        if (point is null || point.Visual is null) return;

                        var visual = point.Visual;
                        // The modulo keeps the index inside the array; with five values and five
                        // paints each column gets its own colour, so index 2 takes the third
                        // paint.
                        var paint = paints[point.Index % paints.Length];
                        visual.Fill = paint;
                    })
                };

            // A minimum step of one, forced, keeps a label under each of the five columns instead
            // of letting the axis thin them out.
            maintainabilityChart.XAxes = new Axis[]
            {
                    new Axis
                    {
                        // Each label names the band of the value at the same position, m1 first.
                        Labels = new[] { "MI<20", "20<=MI<40",  "40<=MI<60", "60<MI<=80", "80<MI<=100" },
                        LabelsRotation = 0,
                        SeparatorsPaint = new SolidColorPaint(new SKColor(200, 200, 200)),
                        SeparatorsAtCenter = false,
                        TicksPaint = new SolidColorPaint(new SKColor(35, 35, 35)),
                        TicksAtCenter = true,
                        ForceStepToMin = true,
                        MinStep = 1
                    }
            };
        }

        /// <summary>
        /// Reads the same five band counts as the local drawing method but hands them, together
        /// with the same chart control, to the project descriptions helper and awaits it.
        /// </summary>
        private async Task DrawMaintainabilityGraph(GalveNo.API.CodeInsight.CodeInsightData codeInsightData)
        {
            {
                int m1 = codeInsightData.M1;
                int m2 = codeInsightData.M2;
                int m3 = codeInsightData.M3;
                int m4 = codeInsightData.M4;
                int m5 = codeInsightData.M5;

                await m_projectDescriptions.DrawMaintainabilityGraph(m1, m2, m3, m4, m5, maintainabilityChart);
            }
        }

        /// <summary>
        /// Makes every tab visible and then hides the tabs this data leaves empty. It must run
        /// before the per-kind branches in the insight callback, because those only hide further
        /// tabs. For C projects the summary tab keeps its previous visibility, and the callback
        /// hides it afterwards.
        /// </summary>
        private void ResetVisibleElements(GalveNo.API.CodeInsight.CodeInsightData codeInsightData)
        {
            CohesionTab.IsVisible = true;
            MaintainabilityTab.IsVisible = true;
            SourceTab.IsVisible = true;
            DependenciesTab.IsVisible = true;
            CallGraphTab.IsVisible = true;
            IssuesTab.IsVisible = true;
            if (!CCApplication.GetInstance().IsCProject)
                SyntheseTab.IsVisible = true;
            CodemapTab.IsVisible = true;

            // The issues tab disappears only when all three issue counts are zero; a single new or
            // fixed issue keeps it.
            if (codeInsightData.NbIssues == 0 &&
    codeInsightData.NewIssues == 0 &&
    codeInsightData.FixedIssues == 0)
            {
                IssuesTab.IsVisible = false;
            }

            // With no dependency in either direction the dependencies tab is hidden; the call
            // graph tab survives only for the class, module and namespace synthesis kind.
            if (codeInsightData.NbUsed == 0 &&
                codeInsightData.NbUsingMe == 0)
            {
                if (currentCodeEntity.KindOfNode != API.CodeModel.NodeBaseProxy.EKindOfNode.KindOfCodeMember_Class_Module_Namespace_Synthesis)
                    CallGraphTab.IsVisible = false;
                DependenciesTab.IsVisible = false;
            }
        }

        /// <summary>
        /// Navigation goes through the back and forward stacks that PopulateCodeInsight fills.
        /// </summary>
        private void Back_Click(object sender, RoutedEventArgs e)
        {
            NavigateBack();
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            NavigateForward();
        }

        /// <summary>
        /// The tree selection runs as a callback given to Init rather than directly; the optional
        /// action is passed on to the tree's own selection method.
        /// </summary>
        public void SetectCodeElement(int id, Action action = null)
        {
            Init(() =>
            {
                CodeTreeView.SetectCodeElement(id, action);
            });
        }

        /// <summary>
        /// Each section handler checks that the named section exists before scrolling, so a missing
        /// element leaves the view unchanged.
        /// </summary>
        private void GoToDebt(object? sender, RoutedEventArgs e)
        {
            if (DebtSection != null)
                ScrollToComponent(DebtSection);
        }

        private void GoToCoverage(object? sender, RoutedEventArgs e)
        {
            if (CoverageSection != null)
                ScrollToComponent(CoverageSection);
        }

        private void GoToImplementation(object? sender, RoutedEventArgs e)
        {
            if (ImplementationSection != null)
                ScrollToComponent(ImplementationSection);
        }

        private void GoToDesign(object? sender, RoutedEventArgs e)
        {
            if (DesignSection != null)
                ScrollToComponent(DesignSection);
        }

        private void GoToDiff(object? sender, RoutedEventArgs e)
        {
            if (DiffSection != null)
                ScrollToComponent(DiffSection);
        }

        /// <summary>
        /// Rebuilds the panel for the tree's selected node. If nothing is selected it selects the
        /// first project, and if the tree is still without a selection it returns without changing
        /// anything. All UI updates happen in the callback of the insight data request.
        /// </summary>
        private void PopulateCodeInsight()
        {
            var selectedItem = CodeTreeView.CodeBaseTreeView.SelectedItem as TreeViewItem;

            if (selectedItem is null)
            {
                CodeTreeView.SelectFirstProject();
                selectedItem = CodeTreeView.CodeBaseTreeView.SelectedItem as TreeViewItem;
            }

            if (selectedItem != null)
            {
                var tag = selectedItem.Tag;
                // Only items whose Tag is a NodeBaseProxy are shown; any other tag leaves the
                // panel as it was.
                var codeEntity = tag as NodeBaseProxy;
                if (codeEntity is not null)
                {
                    // The previous id goes onto the back stack only when one exists (nonzero) and
                    // addToStack is set. Because addToStack is set back to true right after,
                    // clearing it suppresses the push for exactly one selection.
                    if (currentID != 0 && addToStack)
                    {
                        _backStack.Push(currentID);
                        _forwardStack.Clear(); // on ne peut plus forwarder après nouvelle navigation
                    }

                    addToStack = true;

                    // Both are set before the request, so code running before the callback already
                    // sees the new node.
                    currentID = codeEntity.Id;
                    currentCodeEntity = codeEntity;


                    // Every flag is reset so that no tab reuses content built for the previous
                    // node.
                    m_IsDependenciesInitialized = false;
                    m_IsCohesionInitialized = false;
                    m_IsMaintainabilityInitialized = false;
                    m_IsCohesionInitialized = false;
                    m_IsIssuesInitialized = false;
                    m_IsCallGraphInitialized = false;
                    m_IsCodeMapInitialized = false;
                    m_IsSyntheseInitialized = false;
                    m_IsSourceInitialized = false;

                    CCApplication.GetInstance().PlatformProxy.GetCodeInsightData(currentID, (CodeInsightData) =>
                    {
                        // Kept in a field so other tab population code can read the data for the
                        // current node.
                        currentInsightData = CodeInsightData;

                        ResetVisibleElements(CodeInsightData);

                        IconImage.Source = BitmapManager.GetBitmap(codeEntity.KindOfNode);
                        NameTextBlock.Text = codeEntity.Name;
                        ToolTip.SetTip(NameTextBlock, codeEntity.Name);

                        // This runs after ResetVisibleElements, so C projects never show the
                        // summary tab.
                        if (CCApplication.GetInstance().IsCProject)
                            SyntheseTab.IsVisible = false;

                        // An entity with Id -1 is handled before any kind test. It gets a
                        // container description, loses the cohesion, source and issues tabs here,
                        // and loses the dependencies tab at the end.
                        if (codeEntity.Id == -1)
                        {
                            // The cohesion and source tabs are about to be hidden, so if either
                            // panel was showing, the view switches to the summary content; unlike
                            // ActivateSummary, this path does not mark a tab as active.
                            if (CohesionContainer.IsVisible || SourceContainer.IsVisible)
                            {
                                HideAllTabs();
                                SummaryContent.IsVisible = true;
                            }

                            MaintainabilityText.Text = API.Localization.Localization.Loc("Maintainability Index Per Types");

                            CohesionTab.IsVisible = false;
                            SourceTab.IsVisible = false;
                            IssuesTab.IsVisible = false;

                            var results = m_projectDescriptions.GetCodeContainerDescription(codeEntity, CodeInsightData);
                            // The old inlines are cleared first so text from the previous node
                            // does not stay; every branch repeats this clear-then-add step with
                            // its own description.
                            DetailsTextBlock.Inlines.Clear();

                            foreach (var result in results)
                            {
                                DetailsTextBlock.Inlines.Add(result);
                            }
                        }
                        else if (codeEntity.KindOfNode == API.CodeModel.NodeBaseProxy.EKindOfNode.KindOfCodeFile)
                        {
                            if (CohesionContainer.IsVisible || SourceContainer.IsVisible)
                            {
                                ActivateSummary();
                            }

                            CohesionTab.IsVisible = false;
                            SourceTab.IsVisible = false;

                            var results = m_projectDescriptions.GetCodeContainerDescription(codeEntity, CodeInsightData);
                            DetailsTextBlock.Inlines.Clear();

                            foreach (var result in results)
                            {
                                DetailsTextBlock.Inlines.Add(result);
                            }
                        }
                        else if ((currentCodeEntity.KindOfNode & API.CodeModel.NodeBaseProxy.EKindOfNode.KindOfCCPlugin) != 0)
                        {
                            MaintainabilityText.Text = API.Localization.Localization.Loc("Maintainability Index Per Types");

                            // A plugin loses the cohesion, source and summary tabs, so if any of
                            // those panels was showing, the view falls back to the insight panel.
                            if (CohesionContainer.IsVisible ||
                                SourceContainer.IsVisible ||
                                SummaryContent.IsVisible)
                            {
                                ActivateInsight();
                            }

                            CohesionTab.IsVisible = false;
                            SourceTab.IsVisible = false;
                            SyntheseTab.IsVisible = false;
                            IssuesTab.IsVisible = false;
                            var results = m_projectDescriptions.GetCodeContainerDescription(codeEntity, CodeInsightData);
                            DetailsTextBlock.Inlines.Clear();

                            foreach (var result in results)
                            {
                                DetailsTextBlock.Inlines.Add(result);
                            }
                        }
                        else if ((currentCodeEntity.KindOfNode & API.CodeModel.NodeBaseProxy.EKindOfNode.KindOfCodeContainer_Module_NameSpace_Aggregate_Plugin_Synthesis) != 0)
                        {
                            // Containers lose only the cohesion tab, so only an open cohesion
                            // panel forces the switch to the summary.
                            if (CohesionContainer.IsVisible)
                            {
                                ActivateSummary();
                            }

                            CohesionTab.IsVisible = false;
                            MaintainabilityText.Text = API.Localization.Localization.Loc("Maintainability Index Per Types");

                            var results = m_projectDescriptions.GetCodeContainerDescription(codeEntity, CodeInsightData);
                            DetailsTextBlock.Inlines.Clear();

                            foreach (var result in results)
                            {
                                DetailsTextBlock.Inlines.Add(result);
                            }
                        }
                        else if (codeEntity.KindOfNode == API.CodeModel.NodeBaseProxy.EKindOfNode.KindOfMethod_ExtensionMethod)
                        {
                            if (CohesionContainer.IsVisible || SourceContainer.IsVisible)
                            {
                                ActivateSummary();
                            }

                            CohesionTab.IsVisible = false;
                            SourceTab.IsVisible = false;

                            MaintainabilityText.Text = API.Localization.Localization.Loc("Maintainability Index Per Types");

                            var results = m_projectDescriptions.GetCodeContainerDescription(codeEntity, CodeInsightData);
                            DetailsTextBlock.Inlines.Clear();

                            foreach (var result in results)
                            {
                                DetailsTextBlock.Inlines.Add(result);
                            }
                        }
                        else if ((codeEntity.KindOfNode & API.CodeModel.NodeBaseProxy.EKindOfNode.KindOfContainer_File_Class_Interface) != 0)
                        {
                            // Equivalent to "kind is neither a struct nor a class, or the type has no
                            // lines of code": those cases lose the cohesion, maintainability, code map
                            // and summary tabs and fall back to the insight view. Class kinds carry
                            // visibility flags too, so the class and struct flags are tested.
                            if ((codeEntity.KindOfNode & (API.CodeModel.KindOfElement.Class | API.CodeModel.KindOfElement.Struct)) == 0 ||
                            CodeInsightData.NbLinesOfCode == 0)
                            {
                                CohesionTab.IsVisible = false;
                                MaintainabilityTab.IsVisible = false;
                                CodemapTab.IsVisible = false;
                                SyntheseTab.IsVisible = false;
                                ActivateInsight();
                            }

                            // For types the chart counts methods per band, so the label says
                            // methods instead of types.
                            MaintainabilityText.Text = API.Localization.Localization.Loc("Maintainability Index Per Methods");

                            var results = m_projectDescriptions.GetTypeDescription(codeEntity, CodeInsightData);
                            DetailsTextBlock.Inlines.Clear();

                            foreach (var result in results)
                            {
                                DetailsTextBlock.Inlines.Add(result);
                            }
                        }
                        else if ((codeEntity.KindOfNode & API.CodeModel.NodeBaseProxy.EKindOfNode.KindOfCodeMember_Method_GenericMethod_ConstructorMethod_ExtensionMethod_PInvokeMethod) != 0)
                        {
                            // Methods lose the cohesion and maintainability tabs, so an open
                            // cohesion or maintainability panel switches the view to the insight
                            // panel.
                            if (CohesionContainer.IsVisible || MaintainabilityPanel.IsVisible)
                            {
                                ActivateInsight();
                            }

                            CohesionTab.IsVisible = false;
                            MaintainabilityTab.IsVisible = false;
                            CodemapTab.IsVisible = false;

                            var results = m_projectDescriptions.GetMethodDescription(codeEntity, CodeInsightData);
                            DetailsTextBlock.Inlines.Clear();

                            foreach (var result in results)
                            {
                                DetailsTextBlock.Inlines.Add(result);
                            }
                        }
                        else if ((codeEntity.KindOfNode & API.CodeModel.NodeBaseProxy.EKindOfNode.KindOfCodeMember_Get_Set_Property_IndexerProperty_AutoProperty) != 0)
                        {
                            // Properties and accessors also lose the summary and call graph tabs,
                            // in addition to the tabs that methods lose.
                            if (CohesionContainer.IsVisible || MaintainabilityPanel.IsVisible)
                            {
                                ActivateInsight();
                            }

                            CohesionTab.IsVisible = false;
                            MaintainabilityTab.IsVisible = false;
                            CodemapTab.IsVisible = false;
                            SyntheseTab.IsVisible = false;
                            CallGraphTab.IsVisible = false;

                            var results = m_projectDescriptions.GetFieldDescription(codeEntity, CodeInsightData);
                            DetailsTextBlock.Inlines.Clear();

                            foreach (var result in results)
                            {
                                DetailsTextBlock.Inlines.Add(result);
                            }
                        }

                        // Runs once visibility is settled, for every kind, including a kind that
                        // matched no branch, and fills whichever tab is currently selected.
                        PopulateSelectedtab();

                        // The dependencies tab is hidden after the selected tab is populated, even
                        // if ResetVisibleElements had made it visible for this node.
                        if (codeEntity.Id == -1)
                        {
                            DependenciesTab.IsVisible = false;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Each Activate method follows the same order: hide every panel first, then show one panel
        /// and mark its tab, so a single content area stays visible.
        /// </summary>
        public void ActivateMaintainability()
        {
            HideAllTabs();

            MaintainabilityPanel.IsVisible = true;
            ActivateTab(MaintainabilityTab);
        }

        public void ActivateDependencies()
        {
            HideAllTabs();

            DependenciesContainer.IsVisible = true;
            ActivateTab(DependenciesTab);
        }

        public void ActivateIssues()
        {
            HideAllTabs();

            IssuesContainer.IsVisible = true;
            ActivateTab(IssuesTab);
        }

        /// <summary>
        /// Hands the request to the main view, unlike ActivateIssues, which only switches panels
        /// inside this control.
        /// </summary>
        public void ShowIssues()
        {
            m_MainView.ShowIssues();
        }

        public void ActivateCallGraph()
        {
            HideAllTabs();

            CallGraphContainer.IsVisible = true;
            ActivateTab(CallGraphTab);
        }

        public void ActivateInsight()
        {
            HideAllTabs();

            InsightContent.IsVisible = true;
            ActivateTab(InsightTab);
        }

        public void ActivateSummary()
        {
            HideAllTabs();

            SummaryContent.IsVisible = true;
            ActivateTab(SyntheseTab);
        }

        public void ActivateSource()
        {
            HideAllTabs();

            SourceContainer.IsVisible = true;
            ActivateTab(SourceTab);
        }

        public void ActivateCohesion()
        {
            HideAllTabs();

            CohesionContainer.IsVisible = true;
            ActivateTab(CohesionTab);
        }

        /// <summary>
        /// Each selection change rebuilds the whole panel through PopulateCodeInsight.
        /// </summary>
        private void CodeBaseTreeView_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            PopulateCodeInsight();
        }

        /// <summary>
        /// C projects start on the insight tab because their summary tab is always hidden.
        /// </summary>
        private void ActivateDefaultTab()
        {
            if (CCApplication.GetInstance().IsCProject)
                ActivateTab(InsightTab);
            else
                ActivateTab(SyntheseTab);
        }
    }
}
