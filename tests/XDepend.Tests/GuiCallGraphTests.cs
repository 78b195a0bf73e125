using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using AvaloniaGraphControl;
using GalveNo.CodeModel;
using GalveNo.GUI.Components;
using Xunit;

namespace XDepend.Tests
{
    public class GuiCallGraphTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiCallGraphTests(GuiSession session)
        {
            m_Session = session;
        }

        /// <summary>
        /// A type sent to the call graph (as the code element menu does) shows a card for it
        /// and for each type it uses or that uses it, joined by edges; adding a type with its
        /// dependencies brings its users in; a card's "Use" button shows what it uses; the
        /// shortest path to an element picked in the dependencies grid shows only the path; the
        /// toolbar's "Use" and "Used By" show a picked element with what it uses, or its users.
        /// </summary>
        [AvaloniaFact]
        public void SentTypeShowsCardsAndExpandAndPathAddTheirNodes()
        {
            var mainView = m_Session.MainView;
            mainView.FocusOnAllCalls(Id("sample.shapes.Circle"));
            GuiSession.WaitUntil(() => mainView.MainContentPanel.Child is CallGraph page && Cards(page).Length > 0);
            var callGraph = (CallGraph)mainView.MainContentPanel.Child;
            var panel = callGraph.FindControl<GraphPanel>("graph");
            Assert.Equal(new[] { "Circle", "Drawing", "Math", "Override", "Shape" }, Cards(callGraph));
            Assert.Equal(5, panel.GetVisualChildren().OfType<Connection>().Count());
            var card = Card(callGraph, "Circle");
            Assert.Contains(card.GetVisualDescendants().OfType<TextBlock>(), t => t.Text == ((GraphNode)card.Tag).LOC && t.IsEffectivelyVisible);

            // Third party turned off stays off after a click on a card: the metrics switch's reload leaves Math out.
            var thirdParty = callGraph.FindControl<ToggleButton>("ThirdPartySwitch");
            var metrics = callGraph.FindControl<ToggleButton>("MetricsSwitch");
            thirdParty.IsChecked = false;
            GuiSession.WaitUntil(() => !Cards(callGraph).Contains("Math"));
            Click(Card(callGraph, "Circle").GetVisualDescendants().OfType<TextBlock>().First(t => t.Text == "Circle"));
            metrics.IsChecked = false;
            GuiSession.WaitUntil(() => !((GraphNode)Card(callGraph, "Circle").Tag).IsMetricsVisible);
            Assert.DoesNotContain("Math", Cards(callGraph));
            metrics.IsChecked = true;
            thirdParty.IsChecked = true;
            GuiSession.WaitUntil(() => Cards(callGraph).Contains("Math") && ((GraphNode)Card(callGraph, "Circle").Tag).IsMetricsVisible);

            mainView.AddToGraph(Id("sample.shapes.Shape"), true);
            GuiSession.WaitUntil(() => Cards(callGraph).Contains("Square"));

            Click(Card(callGraph, "Drawing").GetVisualDescendants().OfType<Button>().First(b => (b.Tag as string) == "usedonly"));
            GuiSession.WaitUntil(() => Cards(callGraph).Contains("PrintStream"));
            Assert.DoesNotContain("Math", Cards(callGraph));

            callGraph.FindControl<ToggleButton>("DependencySwitch").IsChecked = true;
            Click(Card(callGraph, "Drawing").GetVisualDescendants().OfType<TextBlock>().First(t => t.Text == "Drawing"));
            var used = callGraph.FindControl<QueryDataGrid>("UsedListdataGrid");
            GuiSession.WaitUntil(() => used.GetVisualDescendants().OfType<TreeDataGridRow>().Any());
            Click(used.GetVisualDescendants().OfType<TreeDataGridRow>().First(r => ((r.DataContext as GalveNo.API.Query.CCQueryRowResult)?.GetRootNode() as GalveNo.API.CodeModel.NodeBaseProxy)?.Name == "Math"));
            callGraph.FindControl<Button>("ShowShortestPath").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            GuiSession.WaitUntil(() => !Cards(callGraph).Contains("PrintStream"));
            Assert.Equal(new[] { "Circle", "Drawing", "Math" }, Cards(callGraph));
            Assert.Equal(2, panel.GetVisualChildren().OfType<Connection>().Count());

            // The toolbar's "Use" shows Circle with what it uses, "Used By" with its users.
            Click(Card(callGraph, "Circle").GetVisualDescendants().OfType<TextBlock>().First(t => t.Text == "Circle"));
            var toolbar = callGraph.FindControl<StackPanel>("NodeToolbar").Children.OfType<Button>().ToList();
            toolbar.First(b => (b.Content as string) == "Use").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            GuiSession.WaitUntil(() => Cards(callGraph).Contains("Shape"));
            Assert.Equal(new[] { "Circle", "Math", "Override", "Shape" }, Cards(callGraph));
            toolbar.First(b => (b.Content as string) == "Used By").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            GuiSession.WaitUntil(() => !Cards(callGraph).Contains("Shape"));
            Assert.Equal(new[] { "Circle", "Drawing" }, Cards(callGraph));
        }

        static int Id(string type)
        {
            int id = 0;
            CCApplication.GetInstance().PlatformProxy.GetCodeElementId("Code:T:" + type, node => id = node.Id);
            return id;
        }

        static string[] Cards(CallGraph callGraph)
        {
            callGraph.UpdateLayout();
            return callGraph.GetVisualDescendants().OfType<Border>().Where(b => b.Tag is GraphNode).Select(b => ((GraphNode)b.Tag).Name).OrderBy(n => n).ToArray();
        }

        static Border Card(CallGraph callGraph, string name) =>
            callGraph.GetVisualDescendants().OfType<Border>().First(b => (b.Tag as GraphNode)?.Name == name);

        /// <summary>A click of the headless mouse at the control's top left part.</summary>
        static void Click(Control control)
        {
            var window = (Window)TopLevel.GetTopLevel(control);
            var point = control.TranslatePoint(new Point(4, control.Bounds.Height / 2), window).Value;
            window.MouseDown(point, MouseButton.Left);
            window.MouseUp(point, MouseButton.Left);
            GuiSession.WaitUntil(() => true);
        }
    }
}
