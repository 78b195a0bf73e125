using System.Collections.Generic;
using System.IO;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.VisualTree;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using GalveNo.API.CodeModel;
using GalveNo.API.Matrix;
using GalveNo.CodeModel;
using GalveNo.GUI;
using GalveNo.GUI.Components;
using Xunit;

namespace XDepend.Tests
{
    // The dependency matrix and the code city of the desktop GUI on the Java sample,
    // reached from the main menu and driven through their own buttons and menus.
    public class GuiMatrixCityTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiMatrixCityTests(GuiSession session)
        {
            m_Session = session;
        }

        internal static void Click(Control control)
        {
            control.RaiseEvent(new RoutedEventArgs(control is MenuItem ? MenuItem.ClickEvent : Button.ClickEvent));
            Drawn(control);
        }

        /// <summary>Runs the UI jobs and draws a frame, so the pages' Render runs on what they got.</summary>
        internal static void Drawn(Control control)
        {
            Dispatcher.UIThread.RunJobs();
            (TopLevel.GetTopLevel(control) as Window)?.UpdateLayout();
            AvaloniaHeadlessPlatform.ForceRenderTimerTick();
            Dispatcher.UIThread.RunJobs();
        }

        static MenuItem Menu(Control page, string header) =>
            page.GetLogicalDescendants().OfType<Button>().Select(b => b.Flyout).OfType<MenuFlyout>()
                .SelectMany(f => f.Items.OfType<MenuItem>()).First(m => (m.Header as string) == header);

        static string[] Rows(MatrixData matrix) => matrix.VerticalHeader.Select(h => h.Name).ToArray();

        /// <summary>A left click at the point of the control.</summary>
        static void ClickAt(Control control, Point point, KeyModifiers modifiers = KeyModifiers.None)
        {
            var pointer = new Pointer(Pointer.GetNextFreeId(), PointerType.Mouse, true);
            control.RaiseEvent(new PointerPressedEventArgs(control, pointer, control, point, 0, new PointerPointProperties(RawInputModifiers.LeftMouseButton, PointerUpdateKind.LeftButtonPressed), modifiers));
            control.RaiseEvent(new PointerReleasedEventArgs(control, pointer, control, point, 0, new PointerPointProperties(RawInputModifiers.None, PointerUpdateKind.LeftButtonReleased), modifiers, MouseButton.Left));
            Drawn(control);
        }

        /// <summary>
        /// The matrix opens on the project, which its row header's plus box opens into its namespaces
        /// (one header item per row and column, cells indexed [column, row] as the panels draw them);
        /// then the weight menu, triangularize, undo/redo, removing empty rows and columns (with the
        /// depth, the indirect uses count), the views and swap.
        /// </summary>
        [AvaloniaFact]
        public void TheDependencyMatrixRunsItsCommands()
        {
            var window = m_Session.Window;
            Click(window.DSMMenu);
            GuiSession.WaitUntil(() => m_Session.MainView.MainContentPanel.Child is MatrixView);
            var view = Assert.IsType<MatrixView>(m_Session.MainView.MainContentPanel.Child);
            Assert.Equal(new[] { "src" }, Rows(view.m_currentMatrix));

            // The project has code children: its row header draws the plus box, which calls this.
            Assert.True(view.m_currentMatrix.VerticalHeader[0].IsParent);
            CCApplication.GetInstance().PlatformProxy.OpenVerticalNode(view.m_currentMatrix.VerticalHeader[0].Id);
            Drawn(view);
            var matrix = view.m_currentMatrix;
            var rows = Rows(matrix).ToList();
            Assert.Equal(new[] { "__Violations", "sample.app", "sample.shapes" }, rows);
            Assert.Equal(rows, matrix.HorizontalHeader.Select(h => h.Name));
            Assert.Equal("src", matrix.VerticalHeader[1].Parent.Name);
            int app = rows.IndexOf("sample.app"), shapes = rows.IndexOf("sample.shapes");
            Assert.Equal(DependencyRelation.AUsesB, matrix.Data[shapes, app].Relation);
            Assert.True(view.FindControl<Button>("UndoButton").IsEnabled);

            Click(Menu(view, "Direct: # types"));
            Assert.Equal(MatrixWeightMode.NbTypes, view.m_currentMatrix.MatrixWeightMode);
            Assert.Equal(1u, view.m_currentMatrix.Data[shapes, app].Weight);

            Click(view.FindControl<Button>("TriangularizeButton"));
            Assert.Equal(new[] { "sample.app", "sample.shapes", "__Violations" }, Rows(view.m_currentMatrix));
            Click(view.FindControl<Button>("UndoButton"));
            Assert.Equal(rows, Rows(view.m_currentMatrix));
            Click(view.FindControl<Button>("RedoButton"));
            Assert.Equal("__Violations", Rows(view.m_currentMatrix).Last());

            Click(Menu(view, "Remove empty rows"));
            Assert.Equal(new[] { "sample.app", "sample.shapes" }, Rows(view.m_currentMatrix));
            Assert.True(view.FindControl<Button>("SwapButton").IsEnabled);
            Click(view.FindControl<Button>("SwapButton"));
            Assert.Equal(3, view.m_currentMatrix.VerticalHeader.Count);

            Click(Menu(view, "View all namespaces"));
            Assert.Contains("java.lang", Rows(view.m_currentMatrix));
            // With the depth, indirect uses count: Drawing reaches Math through Circle.
            Click(Menu(view, "Direct & indirect depth of use"));
            foreach (var name in new[] { "sample.app", "java.lang" })
                CCApplication.GetInstance().PlatformProxy.OpenVerticalNode(view.m_currentMatrix.VerticalHeader.First(h => h.Name == name).Id);
            Drawn(view);
            var types = Rows(view.m_currentMatrix).ToList();
            Assert.Equal(2u, view.m_currentMatrix.Data[types.IndexOf("Math"), types.IndexOf("Drawing")].Weight);
            // Exported alone, Drawing and Math only reach each other through Circle.
            m_Session.MainView.ExportToMatrix(new[] { "Drawing", "Math" }.Select(n => view.m_currentMatrix.VerticalHeader.First(h => h.Name == n).Id).ToList());
            Click(Menu(view, "Remove empty rows and columns"));
            Assert.Equal(new[] { "Drawing", "Math" }, Rows(view.m_currentMatrix));
            // Directly neither uses the other: every column is empty, and the matrix keeps them to draw.
            Click(Menu(view, "Direct: # members"));
            Click(Menu(view, "Remove empty columns"));
            Assert.Equal(new[] { "Drawing", "Math" }, view.m_currentMatrix.HorizontalHeader.Select(h => h.Name));
            Click(Menu(view, "View application projects"));
            Assert.Equal(new[] { "src" }, Rows(view.m_currentMatrix));
        }

        /// <summary>
        /// The code city is drawn (at the Method level of a new project, with no banner), changes level (the Namespace
        /// level draws the packages inside their root namespace), size and colour metric through its
        /// menus, clears a shift-click's banner by its reset link, draws at the Method level as many
        /// methods as its Max Nodes setting, keeps a pin in the project file, and starts a guided tour.
        /// </summary>
        [AvaloniaFact]
        public void TheCodeCityChangesLevelAndMetricsPinsAndTours()
        {
            var window = m_Session.Window;
            Click(window.CodeCityMenu);
            var city = Assert.IsType<TreemapView>(m_Session.MainView.MainContentPanel.Child);
            var control = city.GetLogicalDescendants().OfType<TreemapControl>().Single();
            GuiSession.WaitUntil(() => control.IsDrawn);
            Click(Menu(city, "Method"));
            var banner = city.FindControl<Border>("StatusBorder");
            Assert.False(banner.IsVisible);

            Click(Menu(city, "Namespace"));
            var drawn = new HashSet<string>();
            for (int x = 1; x < 10; x++)
                for (int y = 1; y < 10; y++)
                    CCApplication.GetInstance().PlatformProxy.GetMovedPointIntreemap(control.TreemapId, (int)control.Bounds.Width * x / 10, (int)control.Bounds.Height * y / 10, m => drawn.Add(m.NodeBaseProxy.Name));
            Assert.Equal(new[] { "sample.app", "sample.shapes" }, drawn.Order());
            ClickAt(control, new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), KeyModifiers.Shift);
            GuiSession.WaitUntil(() => banner.IsVisible);
            Press(city.FindControl<TextBlock>("ResetCityLabel"));
            GuiSession.WaitUntil(() => !banner.IsVisible);

            // With Max Nodes 5 (its settings page), the Method level draws the 5 largest methods its banner tells of.
            m_Session.MainView.ShowCodeCitySettings();
            GuiSession.WaitUntil(() => m_Session.MainView.MainContentPanel.Child is CodeCitySettings);
            var settings = (CodeCitySettings)m_Session.MainView.MainContentPanel.Child;
            settings.FindControl<TextBox>("MaxNodesBox").Text = "5";
            Click(settings.FindControl<Button>("SaveChanges"));
            Click(window.CodeCityMenu);
            Click(Menu(city, "Method"));
            Assert.Equal("Only 5 most relevant nodes shown", city.HighlightMessage.Text);
            var methods = new Dictionary<int, string>();
            for (int x = 1; x < 40; x++)
                for (int y = 1; y < 40; y++)
                    CCApplication.GetInstance().PlatformProxy.GetMovedPointIntreemap(control.TreemapId, (int)control.Bounds.Width * x / 40, (int)control.Bounds.Height * y / 40, m => methods[m.NodeBaseProxy.Id] = m.NodeBaseProxy.Name);
            Assert.Equal(5, methods.Count);
            Assert.Contains("totalArea(double)", methods.Values);

            Click(Menu(city, "Type"));
            Assert.Equal("Type", city.FindControl<TextBlock>("LevelLabel").Text);
            var sizes = ((MenuFlyout)city.FindControl<Button>("SizeDropDown").Flyout).Items.OfType<MenuItem>().ToList();
            Click(sizes.Last());
            Assert.Equal(sizes.Last().Header, city.FindControl<TextBlock>("SizeLabel").Text);
            var colours = ((MenuFlyout)city.FindControl<Button>("ColorDropDown").Flyout).Items.OfType<MenuItem>().ToList();
            Click(colours.First());
            Assert.Equal(colours.First().Header, city.FindControl<TextBlock>("ColorLabel").Text);
            city.PopulateRecommendationPanel(new GalveNo.API.Query.CCMetricData());
            Assert.Contains(city.FindControl<TextBlock>("RecommendationText").Inlines.OfType<Avalonia.Controls.Documents.Run>(), r => r.Text == "LOC: -- | ");

            // A pin on the element last clicked in the city, with its note, saved in the project.
            CCApplication.GetInstance().PlatformProxy.GetCodeElementId("Code:T:sample.shapes.Circle", node => control.CurrentNodeBase = node);
            Click(city.FindControl<Button>("PinCodeElement"));
            city.FindControl<TextBox>("PinNoteText").Text = "round one";
            Click(city.GetLogicalDescendants().OfType<Button>().First(b => (b.Content as string) == "Pin"));
            GuiSession.WaitUntil(() => File.ReadAllText(m_Session.ProjectFile).Contains("round one"));

            var tour = ((Flyout)city.FindControl<Button>("btnStartZenithTour").Flyout).Content as Control;
            Click(tour.GetLogicalDescendants().OfType<Button>().First(b => (b.Tag as string) == "Biggest_10"));
            Assert.True(city.FindControl<Control>("TourControlsPanel").IsVisible);
            Assert.StartsWith("TOP 10 BIGGEST", city.FindControl<TextBlock>("txtActiveTourName").Text);

            // The city field guide (what its button opens) starts a tour from its Zenith page.
            Click(city.FindControl<Control>("TourControlsPanel").GetLogicalDescendants().OfType<Button>().Last());
            Assert.False(city.FindControl<Control>("TourControlsPanel").IsVisible);
            var guide = new CityFieldGuide(city);
            guide.Show();
            var pages = guide.FindControl<ListBox>("GuideNav");
            pages.SelectedItem = pages.Items.OfType<ListBoxItem>().First(i => (string)i.Content == "02. Zenith Agent");
            Drawn(guide);
            Click(guide.GetVisualDescendants().OfType<Button>().First(b => (b.Content as string) == "Start Tour"));
            Assert.True(city.FindControl<Control>("TourControlsPanel").IsVisible);
        }

        /// <summary>Answers the naming or confirmation box over the window (OK), with the name.</summary>
        internal static void Name(Window window, string name = "")
        {
            Dispatcher.UIThread.RunJobs();
            var box = window.GetVisualDescendants().OfType<IxlaVel.Windows.MessageBox>().Last();
            box.FindControl<TextBox>("TxtName").Text = name;
            var ok = box.GetVisualDescendants().OfType<Button>().First(b => b.Command != null);
            ok.Command.Execute(ok.CommandParameter);
            Drawn(window);
        }

        static void Press(Control control)
        {
            var pointer = new Pointer(Pointer.GetNextFreeId(), PointerType.Mouse, true);
            var properties = new PointerPointProperties(RawInputModifiers.LeftMouseButton, PointerUpdateKind.LeftButtonPressed);
            control.RaiseEvent(new PointerPressedEventArgs(control, pointer, control, default, 0, properties, KeyModifiers.None));
            Drawn(control);
        }

        /// <summary>
        /// A custom board added from the Custom Boards page with a chart widget on it, and a
        /// scope added from the Scopes page with a namespace picked in its code tree, are saved in
        /// the project file.
        /// </summary>
        [AvaloniaFact]
        public void ACustomBoardAndAScopeAreSavedInTheProject()
        {
            var window = m_Session.Window;
            var mainView = m_Session.MainView;
            _ = mainView.SetChildContent(new CustomPages(mainView));
            Drawn(window);
            Click(((CustomPages)mainView.MainContentPanel.Child).FindControl<Button>("AddPageButton"));
            Name(window, "Shapes board");
            var board = Assert.IsType<GalveNo.GUI.Extensions.PageCreator>(mainView.MainContentPanel.Child);
            Assert.Contains("Shapes board", File.ReadAllText(m_Session.ProjectFile));
            // A chart widget dropped from the board's toolbar, named in its form and saved.
            Press(board.FindControl<Button>("ChartWidget"));
            var widget = board.GetLogicalDescendants().OfType<GalveNo.GUI.Extensions.WidgetContainer>().Single();
            widget.FindControl<TextBox>("TitleTextBox").Text = "Shapes trend";
            Click(widget.GetLogicalDescendants().OfType<Button>().First(b => b.GetLogicalDescendants().OfType<TextBlock>().Any(t => t.Text == "Save")));
            Assert.False(widget.FindControl<TextBlock>("ErrorText").IsVisible);
            Assert.Contains("Shapes trend", File.ReadAllText(m_Session.ProjectFile));

            mainView.ShowScopes();
            Drawn(window);
            Click(mainView.MainContentPanel.Child.FindControl<Button>("AddScopeButton"));
            Name(window, "Shapes scope");
            var scopeView = Assert.IsType<ScopeView>(mainView.MainContentPanel.Child);
            var tree = scopeView.GetLogicalDescendants().OfType<CodeTreeView>().Single().FindControl<TreeView>("CodeBaseTreeView");
            tree.SelectedItem = tree.GetLogicalDescendants().OfType<TreeViewItem>().First(i => (i.Tag as NodeBaseProxy)?.Name == "sample.shapes");
            Click(scopeView.FindControl<Button>("AddButton"));
            Click(scopeView.FindControl<Button>("SaveScopeButton"));
            Assert.Equal(new[] { "Code:N:sample.shapes:P:src" }, mainView.ConfigSettings.GetScopeByName("Shapes scope").Elements);
            Assert.Contains("Code:N:sample.shapes:P:src", File.ReadAllText(m_Session.ProjectFile));
        }

        /// <summary>
        /// The coding skills page offers the MISRA rules when the project has none; its link
        /// asks for the project to be loaded again, which its second link does.
        /// </summary>
        [AvaloniaFact]
        public void TheCodingSkillsPageAddsMisraRulesAndReloads()
        {
            var window = m_Session.Window;
            var mainView = m_Session.MainView;
            Click(window.CodingSkillsMenu);
            var skills = Assert.IsType<CodingSkills>(mainView.MainContentPanel.Child);
            Assert.True(skills.FindControl<Control>("AddMisraLink").IsVisible);

            Press(skills.FindControl<Control>("AddMisraLink"));
            Assert.False(skills.FindControl<Control>("AddMisraLink").IsVisible);
            var reload = skills.FindControl<Control>("LoadAfterAddingMisra");
            Assert.True(reload.IsVisible);
            var loaded = mainView.DashboardData;
            Press(reload);
            GuiSession.WaitUntil(() => mainView.IsProjectLoaded && mainView.DashboardData != loaded);
        }
    }
}
