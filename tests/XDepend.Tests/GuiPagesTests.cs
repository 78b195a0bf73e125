using System.Collections.Generic;
using System.Linq;
using DispatchProxy = System.Reflection.DispatchProxy;
using MethodInfo = System.Reflection.MethodInfo;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GalveNo.API;
using GalveNo.API.CodeModel;
using GalveNo.API.Graph;
using GalveNo.CodeModel;
using GalveNo.GUI;
using GalveNo.GUI.Components;
using Xunit;

namespace XDepend.Tests
{
    /// <summary>
    /// The session fixture is shared by every test of this class, so each test sees the window and
    /// project the earlier ones left.
    /// </summary>
    public class GuiPagesTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiPagesTests(GuiSession session)
        {
            m_Session = session;
        }

        /// <summary>
        /// With the Java sample open, a click on each item of the main view's navigation
        /// tree that a user can click (shown and enabled) opens its page (the page becomes the main
        /// content) without an exception.
        /// </summary>
        [AvaloniaFact]
        public void EveryPageOfTheNavigationTreeOpens()
        {
            var window = m_Session.Window;
            var mainView = window.mainView;

            var opened = new List<string>();
            // Items walks depth-first, so a parent is clicked before its children and can open
            // them before they are reached.
            foreach (var item in Items(mainView.LorvoraTreeView.Items))
            {
                // Each click takes a fresh pointer id. The pointer is a mouse, and the last
                // argument marks it as the primary pointer.
                var pointer = new Pointer(Pointer.GetNextFreeId(), PointerType.Mouse, true);
                var properties = new PointerPointProperties(RawInputModifiers.LeftMouseButton, PointerUpdateKind.LeftButtonPressed);
                // The press is raised straight on the item, with the window as the root of the
                // event's position.
                item.RaiseEvent(new PointerPressedEventArgs(item, pointer, window, default, 0, properties, KeyModifiers.None));
                // The page switch runs through the dispatcher, so the queue is drained before the
                // main content is read.
                Dispatcher.UIThread.RunJobs();
                // A click that opens nothing records null, which no assertion below matches.
                opened.Add(mainView.MainContentPanel.Child?.GetType().Name);
            }

            Assert.Contains("CallGraph", opened);
            Assert.Contains("CodeInsight", opened);
            Assert.Contains("Dashboard", opened);
            Assert.Contains("CodingSkills", opened);
            Assert.Contains("AdvancedSearch", opened);
            foreach (var page in new[] { "Startup", "QualityInsightSummary", "QueriesResult", "Gates", "Metrics", "MatrixView", "TreemapView", "Logs" })
                Assert.Contains(page, opened);
        }

        /// <summary>
        /// The call graph shows each node of the graph data as a card of its node template (the
        /// template, CallGraph.NodeTemplate), tagged with its GraphNode.
        /// </summary>
        [AvaloniaFact]
        public void CallGraphShowsACardPerNode()
        {
            var window = new MainWindow();
            window.Show();
            window.mainView.ConfigSettings = new GalveNo.GUI.Settings.ConfigSettings();
            // Every call on this proxy answers a default value, so the graph's requests get empty
            // answers instead of reaching a platform.
            CCApplication.GetInstance().PlatformProxy = DispatchProxy.Create<IPlatformProxy, SilentProxy>();
            var callGraph = new CallGraph(window.mainView);
            window.mainView.MainContentPanel.Child = callGraph;
            var data = new GraphData { GraphDep = GraphDep.Both };
            data.Nodes.Add(new BasicGraphNode { CodeElementId = 1, Name = "A", IsRealNode = true, IsVisible = true, KindOfElement = KindOfElement.Type });
            data.Nodes.Add(new BasicGraphNode { CodeElementId = 2, Name = "B", IsRealNode = true, IsVisible = true, KindOfElement = KindOfElement.Type });
            data.Edges.Add(new KeyValuePair<int, int>(1, 2));
            data.RequestedNodes.Add(1);

            callGraph.UpdateGraph(data);
            // Queued work and a layout pass both run before the visual tree is searched for cards.
            Dispatcher.UIThread.RunJobs();
            window.UpdateLayout();

            var cards = callGraph.GetVisualDescendants().OfType<Border>().Where(b => b.Tag is GraphNode);
            // The card order is not asserted; the names are sorted first.
            Assert.Equal(new[] { "A", "B" }, cards.Select(c => ((GraphNode)c.Tag).Name).OrderBy(n => n));
        }

        /// <summary>
        /// A data provider that answers nothing, for the graph's requests.
        /// </summary>
        public class SilentProxy : DispatchProxy
        {
            /// <summary>
            /// A value-type return gets its zero value (0, false, default struct), because null
            /// cannot be unboxed into it. A void or reference-type return gets null.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args) =>
                method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? System.Activator.CreateInstance(method.ReturnType) : null;
        }

        private static IEnumerable<TreeViewItem> Items(ItemCollection items)
        {
            // A hidden or disabled item is skipped along with all its children. ToList takes a
            // snapshot before yielding, in case a click changes the collection.
            foreach (var item in items.OfType<TreeViewItem>().Where(i => i.IsVisible && i.IsEnabled).ToList())
            {
                yield return item;
                foreach (var child in Items(item.Items))
                    yield return child;
            }
        }
    }
}
