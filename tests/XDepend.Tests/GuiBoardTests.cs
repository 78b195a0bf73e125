using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using GalveNo.GUI.Components;
using GalveNo.GUI.Extensions;
using GalveNo.GUI.Settings;
using Xunit;

namespace XDepend.Tests
{
    /// <summary>The widgets of the custom boards on the Java sample.</summary>
    public class GuiBoardTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiBoardTests(GuiSession session)
        {
            m_Session = session;
        }

        WidgetContainer Show(WidgetConfig config, bool isNew)
        {
            var widget = new WidgetContainer(config, null, m_Session.MainView, isNew);
            new Window { Content = widget }.Show();
            if (isNew)
                widget.ShowConfig(null, null);
            GuiMatrixCityTests.Drawn(widget);
            return widget;
        }

        static void Save(WidgetContainer widget) =>
            widget.GetLogicalDescendants().OfType<Button>().First(b => b.GetLogicalDescendants().OfType<TextBlock>().Any(t => t.Text == "Save")).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

        /// <summary>
        /// A Rule Result and a Quality Gate widget pick their rule or gate in their form's tree and
        /// save it (a gate widget with none picked does not), and show it again when reopened.
        /// </summary>
        [AvaloniaFact]
        public void RuleAndGateWidgetsSaveThePickedQueryAndReopen()
        {
            foreach (var (kind, name) in new[] { (WidgetKind.Rule, "Types with fields"), (WidgetKind.Gate, "Few issues") })
            {
                var config = new WidgetConfig { Kind = kind, Width = 600, Height = 500, HeaderColor = "#72A0C1" };
                var widget = Show(config, true);
                widget.TitleTextBox.Text = "Widget";
                Save(widget);
                Assert.True(widget.ErrorText.IsVisible);

                var tree = ((SettingTree)widget.QueriesContainer.Child).SettingTreeView;
                var item = tree.GetLogicalDescendants().OfType<TreeViewItem>().First(i => (i.Tag as Query)?.Name == name);
                var pointer = new Pointer(Pointer.GetNextFreeId(), PointerType.Mouse, true);
                item.RaiseEvent(new PointerPressedEventArgs(item, pointer, item, default, 0, new PointerPointProperties(RawInputModifiers.LeftMouseButton, PointerUpdateKind.LeftButtonPressed), KeyModifiers.None));
                Save(widget);
                Assert.Equal(name, config.SpecificConfig);

                var content = Show(config, false).contentArea.Children.Single();
                if (kind == WidgetKind.Gate)
                    Assert.IsType<Gate>(content);
                else
                    GuiSession.WaitUntil(() => ((QueryDataGrid)content).treeDataGrid.Source?.Items.Any() == true, 30);
            }
        }

        /// <summary>A Call Graph widget saved with no code element picked shows its error.</summary>
        [AvaloniaFact]
        public void AGraphWidgetSavedWithNoElementShowsItsError()
        {
            var widget = Show(new WidgetConfig { Kind = WidgetKind.Graph, Width = 600, Height = 500, HeaderColor = "#72A0C1" }, true);
            widget.TitleTextBox.Text = "Widget";
            Save(widget);
            Assert.True(widget.ErrorText.IsVisible);
        }
    }
}
