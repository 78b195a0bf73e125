/*
 * Builds the settings panel's visual tree in code as three stacked sections: projects to scan,
 * additional include paths, and exclusions. BuildLayout makes each section's button row, header
 * and list, and passes one shared NameScope to the helpers, which register the controls that are
 * given names. CreateSection frames a header and list below a button row. CreateItemsControl binds
 * a list to a data-context path and renders each RowInfo with the row builder it is handed.
 * Colours, icons and brushes come from resource bindings, and labels come from LocExtension.
 */
using System;
using System.Threading;
using System.Text.Json;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Threading;
using Avalonia.VisualTree;
using LoadingIndicators.Avalonia;
using GalveNo.API;
using GalveNo.GUI.Helpers;

namespace GalveNo.GUI.Settings
{
    /// <summary>
    /// Interaction logic for CodeToAnalyze.xaml
    /// </summary>
    public partial class CodeToAnalyze : UserControl
    {
        private void BuildLayout()
        {
            // Every named control goes into this one scope, which is attached to the control only
            // near the end, so name lookups work only after BuildLayout has finished.
            var nameScope = new NameScope();

            // These are bindings to resource observables rather than one-off lookups, so the
            // background and text colour follow changes to those resources.
            BindResource(this, BackgroundProperty, "DashboardBackground");
            BindResource(this, ForegroundProperty, "TextPrimary");

            // There is one Auto row per section, and CreateSection places each section by the
            // index passed to it (0, 1 or 2).
            var mainGrid = new Grid { RowDefinitions = new RowDefinitions("Auto,Auto,Auto") };
            // Wrapping the whole grid in a ScrollViewer lets all three sections scroll together
            // when the panel is shorter than its content.
            Content = new ScrollViewer { Background = Brushes.Transparent, Content = mainGrid };

            // Projects to scan
            var sourceButtons = CreateButtonRow();
            // A non-null name registers the button in the scope under that name, so it can be
            // found by name later.
            sourceButtons.Children.Add(CreateSourceButton(nameScope, "ChooseJavaProject", "IconFolderClosed", "Java Source Folder", ChooseJavaProject_Click));
            sourceButtons.Children.Add(CreateSourceButton(nameScope, "ChooseRustProject", "IconRust", "Rust Source Folder", ChooseRustProject_Click));
            sourceButtons.Children.Add(CreateSourceButton(nameScope, "ChooseAdaProject", "IconGnatStudio", "Gnat Studio Project", ChooseAdaProject_Click));

            // The C++ source buttons are grouped in their own panel, and the panel itself is
            // registered as "CppButtons" so the group can be found as one element.
            var cppButtons = new StackPanel { Spacing = 4, Orientation = Orientation.Horizontal };
            Register(nameScope, cppButtons, "CppButtons");
            cppButtons.Children.Add(CreateSourceButton(nameScope, "VSButton", "IconVS", "VS Project(s)", ChooseVSSolution_Click));
            // A null name leaves the button unregistered; only its Click handler connects it to
            // behaviour.
            cppButtons.Children.Add(CreateSourceButton(nameScope, null, "IconCMake", "CMake", ChooseCMake_Click));
            cppButtons.Children.Add(CreateSourceButton(nameScope, null, "IconQt", "Qt Projects", ChooseQt_Click));
            cppButtons.Children.Add(CreateSourceButton(nameScope, null, "IconEclipse", "Eclipse", ChooseEclipseFolder_Click));
            cppButtons.Children.Add(CreateSourceButton(nameScope, null, "IconFolderClosed", "Source Folder", ChooseSourceFolder_Click));
            cppButtons.Children.Add(CreateSourceButton(nameScope, null, "IconProjectMenu2", "Project Maker", ChooseProjectMaker_Click));
            cppButtons.Children.Add(CreateSourceButton(nameScope, "BuildMonitorButton", "IconTerminal", "Build Monitor", ChooseBuildMonitor_Click));
            sourceButtons.Children.Add(cppButtons);

            var projectsHeader = new StackPanel { Orientation = Orientation.Horizontal };
            projectsHeader.Children.Add(CreateHeaderText(nameScope, null, "Projects To Scan"));
            // CreateRunButton attaches no Click handler, so these buttons are reachable only
            // through their registered names.
            projectsHeader.Children.Add(CreateRunButton(nameScope, "RunAnalysis", "IconRun2", "Run incremental analysis"));
            projectsHeader.Children.Add(CreateRunButton(nameScope, "RunFullAnalysis", "IconRunWithReport", "Run full analysis and build report"));
            var stopAnalysis = CreateRunButton(nameScope, "StopAnalysis", "IconStop", "Stop the current analysis");
            // The stop button is created hidden.
            stopAnalysis.IsVisible = false;
            projectsHeader.Children.Add(stopAnalysis);

            // The list's items come from the "SelectedProjects" path on the data context, and each
            // RowInfo item is drawn by CreateProjectRow.
            var projectsList = CreateItemsControl(nameScope, "ProjectsToAnalyze", "SelectedProjects", CreateProjectRow);
            projectsList.VerticalAlignment = VerticalAlignment.Stretch;
            projectsList.HorizontalAlignment = HorizontalAlignment.Stretch;
            // The fixed height of 150 with an automatic scrollbar keeps a long project list from
            // pushing the include and exclude sections down.
            var projectsScroller = new ScrollViewer
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Height = 150,
                Background = Brushes.Transparent,
                Content = projectsList
            };
            mainGrid.Children.Add(CreateSection(0, sourceButtons, projectsHeader, projectsScroller));

            // Additional include paths
            var includeButtons = CreateButtonRow();
            // The last argument registers the button's label TextBlock as "IncludePaths". The
            // button itself stays unregistered because its name is null.
            includeButtons.Children.Add(CreateSourceButton(nameScope, null, "IconFolderClosed", "Add additional include paths", AddAdditionalInclude_Click, "IncludePaths"));

            var additionalList = CreateItemsControl(nameScope, "AdditionalControl", "SelectedAdditionalIncludes", CreateAdditionalRow);
            // MinHeight keeps the framed list at least 100 units tall even when it has no items.
            additionalList.MinHeight = 100;
            mainGrid.Children.Add(CreateSection(1, includeButtons, CreateHeaderText(nameScope, "IncludePathsList", "Include Paths"), additionalList));

            // Exclusions
            var excludeButtons = CreateButtonRow();
            excludeButtons.Children.Add(CreateSourceButton(nameScope, null, "IconProjectMenu2", "Exclude Projects", ExcludeProject_Click));
            excludeButtons.Children.Add(CreateSourceButton(nameScope, null, "IconFolderClosed", "Exclude Folders", ExcludeFolder_Click));
            excludeButtons.Children.Add(CreateSourceButton(nameScope, null, "IconFile32", "Exclude Files", ExcludeFiles_Click));
            excludeButtons.Children.Add(CreateSourceButton(nameScope, null, "IconRegEx", "Exclude RegEx Paths", ExcludeRegExPath_Click));

            var excludesList = CreateItemsControl(nameScope, "ExcludesControl", "Excludes", CreateExcludeRow);
            excludesList.MinHeight = 100;
            mainGrid.Children.Add(CreateSection(2, excludeButtons, CreateHeaderText(nameScope, null, "Excluded Projects And Paths"), excludesList));

            // The scope is attached here, after every Register call has run.
            NameScope.SetNameScope(this, nameScope);
            // Complete seals the scope, so any later registration into it fails. All names must
            // therefore be registered before this point.
            nameScope.Complete();
        }

        /// <summary>
        /// Builds a section grid with two rows: the button row in row 0 and a bordered frame in row
        /// 1. Inside the frame, the header sits in row 0 and the list in row 1. The row argument
        /// sets which row of the outer main grid the section takes.
        /// </summary>
        private static Grid CreateSection(int row, Control buttons, Control header, Control list)
        {
            Grid.SetRow(buttons, 0);

            // A bottom-only border of 1 draws a single rule between the header and the list.
            var headerBorder = new Border
            {
                BorderThickness = new Thickness(0, 0, 0, 1),
                Padding = new Thickness(4),
                Child = header
            };
            Grid.SetRow(headerBorder, 0);
            BindResource(headerBorder, Border.BackgroundProperty, "TabBackground");
            BindResource(headerBorder, Border.BorderBrushProperty, "BorderBrushDefault");

            Grid.SetRow(list, 1);

            var innerGrid = new Grid { RowDefinitions = new RowDefinitions("Auto,Auto") };
            innerGrid.Children.Add(headerBorder);
            innerGrid.Children.Add(list);

            var frame = new Border
            {
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(1),
                Margin = new Thickness(10, 5, 10, 10),
                Child = innerGrid
            };
            Grid.SetRow(frame, 1);
            BindResource(frame, Border.BorderBrushProperty, "BorderBrushDefault");

            var section = new Grid { RowDefinitions = new RowDefinitions("Auto,Auto") };
            // The buttons and frame use rows 0 and 1 of this section, while the section itself
            // takes the caller's row in the main grid.
            Grid.SetRow(section, row);
            section.Children.Add(buttons);
            section.Children.Add(frame);
            return section;
        }

        private static StackPanel CreateButtonRow()
        {
            return new StackPanel
            {
                Spacing = 4,
                Margin = new Thickness(10, 10, 10, 5),
                Orientation = Orientation.Horizontal
            };
        }

        /// <summary>
        /// Builds a source button with a 20-unit icon and a localized label. name registers the
        /// button itself and labelName registers its inner label, so either, both or neither can be
        /// found later. The supplied handler is attached to Click.
        /// </summary>
        private static Button CreateSourceButton(NameScope nameScope, string name, string iconKey, string textKey,
            EventHandler<RoutedEventArgs> click, string labelName = null)
        {
            var button = new Button { Content = CreateButtonContent(nameScope, iconKey, 20, textKey, labelName) };
            if (name != null)
                Register(nameScope, button, name);
            button.Click += click;
            return button;
        }

        /// <summary>
        /// Run buttons use a smaller 16-unit icon and tighter padding. Their left margin of 10
        /// spaces them apart from the header text and from each other. The name is always
        /// registered.
        /// </summary>
        private static Button CreateRunButton(NameScope nameScope, string name, string iconKey, string textKey)
        {
            var button = new Button
            {
                Padding = new Thickness(2),
                Margin = new Thickness(10, 0, 0, 0),
                Content = CreateButtonContent(nameScope, iconKey, 16, textKey, null)
            };
            Register(nameScope, button, name);
            return button;
        }

        /// <summary>
        /// Lays the icon and label side by side, centred vertically. The icon's image comes from
        /// the resource named by iconKey.
        /// </summary>
        private static StackPanel CreateButtonContent(NameScope nameScope, string iconKey, double iconSize, string textKey, string labelName)
        {
            var icon = new Image
            {
                VerticalAlignment = VerticalAlignment.Center,
                Width = iconSize,
                Height = iconSize
            };
            BindResource(icon, Image.SourceProperty, iconKey);

            var label = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(3, 0, 0, 0)
            };
            if (labelName != null)
                Register(nameScope, label, labelName);
            // textKey is a localization key, not display text.
            SetLocalizedText(label, textKey);
            BindResource(label, TextBlock.ForegroundProperty, "TextPrimary");

            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(icon);
            panel.Children.Add(label);
            return panel;
        }

        private static TextBlock CreateHeaderText(NameScope nameScope, string name, string textKey)
        {
            var text = new TextBlock();
            if (name != null)
                Register(nameScope, text, name);
            SetLocalizedText(text, textKey);
            text.VerticalAlignment = VerticalAlignment.Center;
            BindResource(text, TextBlock.ForegroundProperty, "TextPrimary");
            return text;
        }

        /// <summary>
        /// Creates a list whose ItemsSource binds to itemsPath on the inherited data context. Its
        /// template is a FuncDataTemplate&lt;RowInfo&gt;, so only RowInfo items match it and are
        /// built by buildRow.
        /// </summary>
        private static ItemsControl CreateItemsControl(NameScope nameScope, string name, string itemsPath, Func<RowInfo, Control> buildRow)
        {
            var itemsControl = new ItemsControl();
            Register(nameScope, itemsControl, name);
            BindResource(itemsControl, TemplatedControl.BackgroundProperty, "CardBackground");
            itemsControl.Bind(ItemsControl.ItemsSourceProperty, new Binding(itemsPath));
            itemsControl.ItemTemplate = new FuncDataTemplate<RowInfo>((row, _) => buildRow(row));
            return itemsControl;
        }

        /// <summary>
        /// Sets Name and registers the element under the same string. Names must be unique within
        /// the scope passed in.
        /// </summary>
        private static void Register(NameScope nameScope, StyledElement element, string name)
        {
            element.Name = name;
            nameScope.Register(name, element);
        }

        private static void BindResource(Control control, AvaloniaProperty property, string key)
        {
            // The resource observable emits the resource's current value and emits again whenever
            // that resource changes, so the bound property stays in step with theme or resource
            // updates.
            control.Bind(property, control.GetResourceObservable(key));
        }

        private static void SetLocalizedText(TextBlock textBlock, string key)
        {
            // ProvideValue may return a binding, which keeps the text live, or a plain value. A
            // plain value is set once as a string, and a null result leaves Text null.
            object value = new LocExtension(key).ProvideValue(null);
            if (value is IBinding binding)
                textBlock.Bind(TextBlock.TextProperty, binding);
            else
                textBlock.Text = value?.ToString();
        }
    }
}
