using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GalveNo.API.CodeModel;
using GalveNo.CodeModel;
using GalveNo.GUI;
using GalveNo.GUI.Components;
using GalveNo.GUI.Settings;
using LiveChartsCore.SkiaSharpView.Avalonia;
using Xunit;
using static XDepend.Tests.GuiMatrixCityTests;

namespace XDepend.Tests
{
    /// <summary>
    /// The navigation tree's AI companion and SonarQube entries, the code map's pointer and levels,
    /// and the code insight's summary card and maintainability chart, on the Java sample.
    /// </summary>
    public class GuiCompanionMapCardTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiCompanionMapCardTests(GuiSession session)
        {
            m_Session = session;
        }

        /// <summary>
        /// Flattens the tree depth-first, each item before its children. Item therefore returns the
        /// shallowest match first.
        /// </summary>
        static System.Collections.Generic.IEnumerable<TreeViewItem> Items(ItemsControl tree) =>
            tree.Items.OfType<TreeViewItem>().SelectMany(i => new[] { i }.Concat(Items(i)));

        /// <summary>
        /// A header's text can sit either in a TextBlock's Text or in its first Run inline. Either
        /// one matches.
        /// </summary>
        static TreeViewItem Item(ItemsControl tree, string text) =>
            Items(tree).First(i => i.Header is Panel h && h.Children.OfType<TextBlock>().Any(t => t.Text == text || t.Inlines?.OfType<Avalonia.Controls.Documents.Run>().FirstOrDefault()?.Text == text));

        /// <summary>
        /// Only a press carries the left-button modifier. Moves and releases carry none, as a real
        /// mouse does when hovering or after letting go.
        /// </summary>
        static PointerPointProperties Left(PointerUpdateKind kind) => new PointerPointProperties(kind == PointerUpdateKind.LeftButtonPressed ? RawInputModifiers.LeftMouseButton : RawInputModifiers.None, kind);

        [AvaloniaFact]
        public void TheTreeOpensTheAICompanionAndTheSonarQubeSettings()
        {
            var view = m_Session.MainView;
            // Each entry replaces the child of MainContentPanel, so each check sees only the page
            // that entry opened.
            foreach (var (text, page) in new[] { ("AI Companion", typeof(AIControl)), ("SonarQube Settings", typeof(SonarQubeSettingsForm)) })
            {
                var item = Item(view.LorvoraTreeView, text);
                item.RaiseEvent(new PointerPressedEventArgs(item, new Pointer(Pointer.GetNextFreeId(), PointerType.Mouse, true), item, default, 0, Left(PointerUpdateKind.LeftButtonPressed), KeyModifiers.None));
                Dispatcher.UIThread.RunJobs();
                Assert.IsType(page, view.MainContentPanel.Child);
            }
        }

        /// <summary>
        /// The map opens on methods; the pointer over it names the method under it and a click
        /// picks it; a size metric the next level lacks gives way to the level's first one.
        /// </summary>
        [AvaloniaFact]
        public void TheCodeMapFollowsThePointerAndKeepsASizeTheLevelOffers()
        {
            Click(m_Session.Window.CodeMapMenu);
            var map = Assert.IsType<TreemapView>(m_Session.MainView.MainContentPanel.Child);
            var control = map.GetLogicalDescendants().OfType<TreemapControl>().Single();
            GuiSession.WaitUntil(() => control.IsDrawn);
            // The test relies on a method cell lying under the control's centre.
            var point = new Point(control.Bounds.Width / 2, control.Bounds.Height / 2);
            var pointer = new Pointer(Pointer.GetNextFreeId(), PointerType.Mouse, true);

            // A move with no button held is a hover. It shows the overlay naming the cell.
            control.RaiseEvent(new PointerEventArgs(InputElement.PointerMovedEvent, control, pointer, control, point, 0, Left(PointerUpdateKind.Other), KeyModifiers.None));
            GuiSession.WaitUntil(() => map.TreemapOverlay.IsVisible);
            // A method's name ends with its parameter list, e.g. "area()", so a closing
            // parenthesis means a method is named.
            Assert.EndsWith(")", map.FindControl<TextBlock>("ElementName").Text);
            // The press and the release at the same point together make the click that sets
            // CurrentNodeBase.
            control.RaiseEvent(new PointerPressedEventArgs(control, pointer, control, point, 0, Left(PointerUpdateKind.LeftButtonPressed), KeyModifiers.None));
            control.RaiseEvent(new PointerReleasedEventArgs(control, pointer, control, point, 0, Left(PointerUpdateKind.LeftButtonReleased), KeyModifiers.None, MouseButton.Left));
            GuiSession.WaitUntil(() => control.CurrentNodeBase != null);
            // KindOfNode is a set of flags. A nonzero AND means the Method flag is set, whatever
            // other flags come with it.
            Assert.NotEqual(0, (long)(control.CurrentNodeBase.KindOfNode & KindOfElement.Method));

            // Its summary (a double click) shows the advice panel, whose advice, were 3 of its lines
            // covered (38%, as the provider writes it), says its coverage is low.
            map.ShowSummary(control.CurrentNodeBase.Id);
            GuiSession.WaitUntil(() => map.FindControl<Border>("RecommendationsBorder").IsVisible);
            GalveNo.API.Query.CCMetricData metrics = null;
            CCApplication.GetInstance().PlatformProxy.GetMetrics(control.CurrentNodeBase.Id, m => metrics = m);
            // The metrics arrive through a callback, so the test waits before changing them.
            GuiSession.WaitUntil(() => metrics != null);
            (metrics.CoverageData["Covered"], metrics.CoverageData["CoveragePercent"]) = ("3", "38%");
            map.PopulateRecommendationPanel(metrics);
            Assert.Contains(map.FindControl<TextBlock>("RecommendationText").Inlines.OfType<Avalonia.Controls.Documents.Run>(), r => r.Text == "• Low Coverage (38%). ");

            var sizes = ((MenuFlyout)map.FindControl<Button>("SizeDropDown").Flyout).Items.OfType<MenuItem>().ToList();
            // A size metric from Parameters is picked, then the level is switched to Namespace,
            // which lacks it.
            Click(sizes.First(m => (m.Header as string).Contains("Parameters")));
            Click(((MenuFlyout)map.FindControl<Button>("LevelDropDown").Flyout).Items.OfType<MenuItem>().First(m => (m.Header as string) == "Namespace"));
            // The size menu is read again after the level change. The label must equal the first
            // size the new level offers.
            Assert.Equal(((MenuFlyout)map.FindControl<Button>("SizeDropDown").Flyout).Items.OfType<MenuItem>().First().Header, map.FindControl<TextBlock>("SizeLabel").Text);
        }

        /// <summary>
        /// A class in code insight: its summary card names it with its cohesion, and its
        /// maintainability tab charts its methods by maintainability band.
        /// </summary>
        [AvaloniaFact]
        public void ATypesSummaryCardAndMaintainabilityChartFill()
        {
            var view = m_Session.MainView;
            NodeBaseProxy square = null;
            CCApplication.GetInstance().PlatformProxy.GetCodeElementId("Code:T:sample.shapes.Square", p => square = p);
            view.ShowInCodeInsight(square.Id);
            Dispatcher.UIThread.RunJobs();
            var insight = Assert.IsType<CodeInsight>(view.MainContentPanel.Child);
            GuiSession.WaitUntil(() => insight.FindControl<TextBlock>("NameTextBlock").Text == "Square", 30);

            insight.ActivateSummary();
            var card = insight.GetVisualDescendants().OfType<Synthesis>().Single();
            // The card's SVG is produced asynchronously. ">Square<" is the name as an element's
            // text content.
            GuiSession.WaitUntil(() => card.SvgControl.Source?.Contains(">Square<") == true, 30);
            Assert.Contains("LCOM=", card.SvgControl.Source);

            insight.ActivateMaintainability();
            // The chart only gets its bounds once laid out. A height over 100 shows it was given
            // real room.
            Drawn(insight);
            var chart = insight.GetVisualDescendants().OfType<CartesianChart>().Single();
            Assert.Equal("Methods Count", chart.Series.Single().Name);
            Assert.True(chart.Bounds.Height > 100);
        }
    }
}
