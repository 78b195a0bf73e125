/*
 * Hosts a query editor, a result grid and a rich-text summary pane for running code queries
 * against the loaded project in MainView. Executing recompiles the editor's text and shows the
 * grid spinner, which is hidden by HandleErrors when compilation errors arrive, or by
 * UpdateDataGrid once a result has filled the grid. UpdateResultSummary rebuilds the summary from
 * a CCQueryResult, adding status badges, debt figures, top-element lists and a link whose click
 * opens the query's embedded description in a modal dialog. Either construct with a MainView or
 * use the parameterless constructor and then call Init before anything touches m_mainView.
 */
using GalveNo.API;
using GalveNo.API.Localization;
using GalveNo.API.Query;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Controls.Documents;
using System.Text.RegularExpressions;
using GalveNo.Helpers;
using Avalonia.Media.Imaging;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace GalveNo.GUI.Components
{
    public partial class CodeQuery : UserControl
    {
        CCQueryResult currentResult;
        /// <summary>
        /// Supplies IsProjectLoaded, the cheat-sheet action and the top-level window that owns the
        /// description dialog; it stays null after the parameterless constructor until Init runs.
        /// </summary>
        public MainView m_mainView;

        /// <summary>
        /// Raised from the Show-in-City button with the node list that the grid collects from the
        /// current result.
        /// </summary>
        public event EventHandler<List<int>> ExportResult;

        /// <summary>
        /// Seeds the editor with a sample query that selects methods whose cyclomatic complexity is
        /// above 20, and links the editor back to this control through m_parentCodeQuery.
        /// </summary>
        public CodeQuery(MainView parentWindow)
        {
            InitializeComponent();
            m_mainView = parentWindow;
            CodeEditor.Text = "// " + Localization.Loc("HighCyclomaticMethodsDescription") + "\r\n" +
                    "from m in Methods\r\n" +
                    "where m.CyclomaticComplexity > 20\r\n" +
                    "select new { m, m.CyclomaticComplexity }";
            CodeEditor.m_parentCodeQuery = this;
            CodeEditor.FontFamily = new Avalonia.Media.FontFamily("Cascadia Code");
            ResultSummary.Inlines.Clear();
            ResultSummary.Inlines.Add(new Run(Localization.Loc("Execute the query to have the summary")));
            dataGrid.InitMainWindow(parentWindow);

            // Execute is only ever disabled here, never re-enabled, so the project must be loaded
            // before the control is built for the button to work.
            if (!m_mainView.IsProjectLoaded)
                ExecuteButton.IsEnabled = false;
        }
        /// <summary>
        /// Leaves m_mainView and the grid's main-window link unset; Init must follow before the
        /// grid, the cheat button or the description dialog is used.
        /// </summary>
        public CodeQuery()
        {
            InitializeComponent();
            CodeEditor.m_parentCodeQuery = this;
        }

        public void Init(MainView mainView)
        {
            m_mainView = mainView;
            dataGrid.InitMainWindow(mainView);
            if (!m_mainView.IsProjectLoaded)
                ExecuteButton.IsEnabled = false;
        }

        public void HandleErrors(List<QueryCompilationError> errors)
        {
            if (errors.Count > 0)
            {
                ResultSummary.Inlines.Clear();
                foreach (QueryCompilationError error in errors)
                {
                    ResultSummary.Inlines.Add(new Run(Localization.Loc("Error at line") + " " + error.Line.ToString() + ":") { Foreground = ColorsManager.FailTag, FontWeight = FontWeight.Bold });
                    ResultSummary.Inlines.Add(new Run(error.Message) { Foreground = ColorsManager.FailTag, FontWeight = FontWeight.Bold });
                    ResultSummary.Inlines.Add(new LineBreak());
                }
                dataGrid.HideSpinner();
            }
        }

        public void SetReadOnly(bool readOnly)
        {
            CodeEditor.SetReadOnly(readOnly);
        }

        /// <summary>
        /// Any kind other than "type", "namespace" or "project" falls back to the public-method
        /// icon.
        /// </summary>
        public Inline GetElementImage(string kind)
        {
            Bitmap icon = BitmapManager.NodeIcon_MethodPublic1;

            if (kind == "type")
                icon = BitmapManager.NodeIcon_ClassPublic;
            else if (kind == "namespace")
                icon = BitmapManager.NodeIcon_Namespace;
            else if (kind == "project")
                icon = BitmapManager.NodeIcon_Assembly;

            var Image = new Image
            {
                Width = 16,
                Height = 16,
                VerticalAlignment = VerticalAlignment.Center,
                Source = icon
            };

            // Wrapping the 16x16 image in an InlineUIContainer lets it sit inside the summary's
            // text flow beside the following Run.
            var imageInline = new InlineUIContainer
            {
                Child = Image
            };

            return imageInline;
        }

        /// <summary>
        /// Builds the clickable "Show Description..." text; the whole query text goes into Tag so
        /// the click handler can pull the description out of it later.
        /// </summary>
        private Inline GetDescription(string query)
        {
            var Description = new TextBlock();
            Description.Text = Localization.Loc("Show Description...");
            Description.Foreground = ColorsManager.CornflowerBlue;
            Description.Cursor = Cursor.Parse("Hand");
            Description.Tag = query;
            Description.VerticalAlignment = VerticalAlignment.Center;
            Description.PointerPressed += ShowDescriptionlink_PointerPressed;

            var DescriptionInline = new InlineUIContainer
            {
                Child = Description
            };
            return DescriptionInline;
        }

        /// <summary>
        /// Takes the first &lt;Description&gt;...&lt;/Description&gt; block, which the lazy group
        /// ends at the first closing tag, then strips a leading "//" and one optional space from
        /// every line. For "// &lt;Description&gt;\r\n// Finds big methods.\r\n//
        /// &lt;/Description&gt;" the group is "\r\n// Finds big methods.\r\n// ", and stripping
        /// plus Trim give "Finds big methods.". Input with no block returns an empty string.
        /// </summary>
        public static string ExtractDescription(string input)
        {
            var match = Regex.Match(input, @"<Description>([\s\S]*?)</Description>",RegexOptions.Multiline);

            if (!match.Success)
                return string.Empty;

            string content = match.Groups[1].Value;

            // Because \s also matches line breaks, a "^\s*" match can swallow blank lines before
            // the comment marker, so empty lines inside the description disappear.
            content = Regex.Replace(content, @"^\s*//\s?", "", RegexOptions.Multiline);

            return content.Trim();
        }
        /// <summary>
        /// Reads the query from the Tag that GetDescription set, so the handler does nothing for
        /// senders that are not such a TextBlock.
        /// </summary>
        private async void ShowDescriptionlink_PointerPressed(object sender, PointerPressedEventArgs e)
        {
            if (sender is TextBlock link && link.Tag is string query)
            {
                var description = ExtractDescription(query);

                var dialog = new Window
                {
                    Title = Localization.Loc("Description"),
                    Width = 500,
                    Height = 350,
                    CanResize = false,
                    ShowInTaskbar = false,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Content = new Border
                    {
                        Background = Brushes.White,
                        BorderBrush = Brushes.Gray,
                        BorderThickness = new Thickness(2),
                        CornerRadius = new CornerRadius(6),
                        Padding = new Thickness(10),
                        Margin = new Thickness(10),
                        Child = new TextBlock
                        {
                            Text = description,
                            TextWrapping = TextWrapping.Wrap,
                            FontSize = 13,
                            Foreground = Brushes.Black
                        },
                    }
                };

                // The dialog needs an owner window for CenterOwner and modality; when the main
                // view's top level is not a Window, no dialog is shown at all.
                var topLevel = TopLevel.GetTopLevel(m_mainView);
                var ownerWindow = topLevel as Window;
                if (ownerWindow != null)
                    await dialog.ShowDialog(ownerWindow);

            }
        }

        /// <summary>
        /// Switches the control to city mode by showing the export button and hiding the cheat
        /// button and the side summary panel.
        /// </summary>
        public void AdaptToCity()
        {
            ShowInCityButton.IsVisible = true;
            CheatButton.IsVisible = false;
            ResultSummarySide.IsVisible = false;
        }

        public void HidePropertyGrid()
        {
            dataGrid.HideMetrics();
        }
        /// <summary>
        /// Clears the summary first, so with a null ResultSummary the pane stays empty. For any
        /// other result, "Rule" queries get a status badge, a description link and debt and
        /// interest lines, and every result gets its ResultDescription line. The Kind value then
        /// picks the statistics to list: "Type" lists top projects and namespaces counted in types,
        /// while "Method" adds top classes and counts in methods.
        /// </summary>
        public void UpdateResultSummary(CCQueryResult currentResult)
        {
            ResultSummary.Inlines.Clear();

            if (currentResult.ResultSummary != null)
            {
                if (currentResult.ResultSummary.QueryKind == "Rule")
                {
                    ResultSummary.Inlines.Add(new Run(Localization.Loc("Status:") + " ") { FontWeight = FontWeight.Bold });

                    if (currentResult.ResultSummary.IsRuleViolated)
                        ResultSummary.Inlines.Add(new Run(" " + Localization.Loc("Violated") + " ") { Background = ColorsManager.FailTag, Foreground = Brushes.White, FontWeight = FontWeight.Bold });
                    else
                        ResultSummary.Inlines.Add(new Run(" " + Localization.Loc("Not Violated") + " ") { Background = ColorsManager.PassTag, Foreground = Brushes.White });

                    ResultSummary.Inlines.Add(new Run("  "));

                    ResultSummary.Inlines.Add(GetDescription(currentResult.Query));

                    ResultSummary.Inlines.Add(new LineBreak());
                }

                ResultSummary.Inlines.Add(new Run(currentResult.ResultSummary.ResultDescription));
                ResultSummary.Inlines.Add(new LineBreak());

                if (currentResult.ResultSummary.QueryKind == "Rule")
                {
                    ResultSummary.Inlines.Add(new Run(Localization.Loc("Technical Debt:") + " ") { FontWeight = FontWeight.Bold });
                    ResultSummary.Inlines.Add(new Run(currentResult.ResultSummary.TechnicalDebt));
                    ResultSummary.Inlines.Add(new LineBreak());
                    ResultSummary.Inlines.Add(new Run(Localization.Loc("Annual Interest:") + " ") { FontWeight = FontWeight.Bold });
                    ResultSummary.Inlines.Add(new Run(currentResult.ResultSummary.AnnualInterest));
                    ResultSummary.Inlines.Add(new LineBreak());
                }

                // Each top-list is written in the dictionary's key order with its count, for
                // example TopProjects {"Core": 3} gives a project icon then "  Core: 3 types".
                if (currentResult.ResultSummary.Kind == "Type")
                {
                    if (currentResult.ResultStatistics.TopProjects.Any())
                    {
                        ResultSummary.Inlines.Add(new Run(Localization.Loc("Top Projects matching the result:")) { FontWeight = FontWeight.Bold });
                        ResultSummary.Inlines.Add(new LineBreak());

                        foreach (var project in currentResult.ResultStatistics.TopProjects.Keys)
                        {
                            ResultSummary.Inlines.Add(GetElementImage("project"));
                            ResultSummary.Inlines.Add(new Run("  " + project + ": " + currentResult.ResultStatistics.TopProjects[project].ToString() + " " + Localization.Loc("types")));
                            ResultSummary.Inlines.Add(new LineBreak());
                        }
                    }

                    if (currentResult.ResultStatistics.TopNamespaces.Any())
                    {
                        ResultSummary.Inlines.Add(new Run(Localization.Loc("Top Namespaces matching the result:")) { FontWeight = FontWeight.Bold });
                        ResultSummary.Inlines.Add(new LineBreak());
                        foreach (var ns in currentResult.ResultStatistics.TopNamespaces.Keys)
                        {
                            ResultSummary.Inlines.Add(GetElementImage("namespace"));
                            ResultSummary.Inlines.Add("  " + ns + ": " + currentResult.ResultStatistics.TopNamespaces[ns].ToString() + " " + Localization.Loc("types"));
                            ResultSummary.Inlines.Add(new LineBreak());
                        }
                    }
                }
                else if (currentResult.ResultSummary.Kind == "Method")
                {
                    if (currentResult.ResultStatistics.TopProjects.Any())
                    {
                        ResultSummary.Inlines.Add(new Run(Localization.Loc("Top Projects matching the result:")) { FontWeight = FontWeight.Bold });
                        ResultSummary.Inlines.Add(new LineBreak());

                        foreach (var project in currentResult.ResultStatistics.TopProjects.Keys)
                        {
                            ResultSummary.Inlines.Add(GetElementImage("project"));
                            ResultSummary.Inlines.Add("  " + project + ": " + currentResult.ResultStatistics.TopProjects[project].ToString() + " " + Localization.Loc("methods"));
                            ResultSummary.Inlines.Add(new LineBreak());
                        }
                    }
                    if (currentResult.ResultStatistics.TopNamespaces.Any())
                    {
                        ResultSummary.Inlines.Add(new Run(Localization.Loc("Top Namespaces matching the result:")) { FontWeight = FontWeight.Bold });
                        ResultSummary.Inlines.Add(new LineBreak());
                        foreach (var ns in currentResult.ResultStatistics.TopNamespaces.Keys)
                        {
                            ResultSummary.Inlines.Add(GetElementImage("namespace"));
                            ResultSummary.Inlines.Add("  " + ns + ": " + currentResult.ResultStatistics.TopNamespaces[ns].ToString() + " " + Localization.Loc("methods"));
                            ResultSummary.Inlines.Add(new LineBreak());
                        }
                    }
                    if (currentResult.ResultStatistics.TopTypes.Any())
                    {
                        ResultSummary.Inlines.Add(new Run(Localization.Loc("Top Classes matching the result:")) { FontWeight = FontWeight.Bold });
                        ResultSummary.Inlines.Add(new LineBreak());
                        foreach (var type in currentResult.ResultStatistics.TopTypes.Keys)
                        {
                            ResultSummary.Inlines.Add(GetElementImage("type"));
                            ResultSummary.Inlines.Add("  " + type + ": " + currentResult.ResultStatistics.TopTypes[type].ToString() + " " + Localization.Loc("methods"));
                            ResultSummary.Inlines.Add(new LineBreak());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The order matters: fill the tree, expand it, rebuild the summary, and only then hide the
        /// spinner so it stays up while the grid is being filled.
        /// </summary>
        public void UpdateDataGrid(CCQueryResult currentResult)
        {
            dataGrid.UpdateTreeDataGrid(currentResult, true, "", "");

            dataGrid.ExpandAll();

            UpdateResultSummary(currentResult);

            dataGrid.HideSpinner();

        }

        /// <summary>
        /// Shows the spinner and clears the grid before recompiling the editor's text; any
        /// exception from these steps is caught and dropped here.
        /// </summary>
        public void ExecuteQuery()
        {
            try
            {
                dataGrid.ShowSpinner();
                dataGrid.Clean();

                CodeEditor.RecompileQuery();
                string query = CodeEditor.Text;
            }
            catch (Exception)
            {
            }
            finally
            {
            }
        }

        /// <summary>
        /// Returns the editor's current text as typed, whether or not it has been compiled.
        /// </summary>
        public string GetQuery()
        {
            return CodeEditor.Text;
        }

        /// <summary>
        /// Replaces the editor text only; nothing is recompiled or run until execution is
        /// triggered.
        /// </summary>
        public void SetQuery(string query)
        {
            CodeEditor.Text = query;
        }

        /// <summary>
        /// The grid gathers the result nodes and hands them to the callback, which forwards them to
        /// ExportResult subscribers if any exist.
        /// </summary>
        private async void ShowinCity_Click(object sender, RoutedEventArgs e)
        {
            dataGrid.GetAllResultNodes
            (
                (nodes) =>
                {
                    ExportResult?.Invoke(this, nodes);
                }
            );
        }

        /// <summary>
        /// Relies on m_mainView being set, through the first constructor or Init.
        /// </summary>
        private async void Cheat_Click(object sender, RoutedEventArgs e)
        {

            m_mainView.ShowCQlinqCheat();
        }

        /// <summary>
        /// Same steps as ExecuteQuery except that the grid is not cleared before recompiling.
        /// </summary>
        private async void Execute_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                dataGrid.ShowSpinner();

                CodeEditor.RecompileQuery();
                string query = CodeEditor.Text;
            }
            catch (Exception)
            {
            }
            finally
            {
            }
        }
    }
}
