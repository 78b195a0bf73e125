using System.IO;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GalveNo.API.Helpers;
using GalveNo.GUI;
using GalveNo.GUI.Settings;
using Xunit;
using static XDepend.Tests.GuiMatrixCityTests;

namespace XDepend.Tests
{
    /// <summary>
    /// The settings pages of the navigation tree open on a project, and what a form saves goes
    /// into the project file.
    /// </summary>
    public class GuiSettingsTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiSettingsTests(GuiSession session)
        {
            m_Session = session;
        }

        internal static void LeftClick(Control item)
        {
            var pointer = new Pointer(Pointer.GetNextFreeId(), PointerType.Mouse, true);
            var properties = new PointerPointProperties(RawInputModifiers.LeftMouseButton, PointerUpdateKind.LeftButtonPressed);
            item.RaiseEvent(new PointerPressedEventArgs(item, pointer, item, default, 0, properties, KeyModifiers.None));
            Dispatcher.UIThread.RunJobs();
        }

        [AvaloniaFact]
        public void EachSettingsPageOpensAndGeneralSettingsSaveTheProjectName()
        {
            MainView view = m_Session.MainView;
            string file = m_Session.ProjectFile;

            var settingsItem = view.LorvoraTreeView.Items.OfType<TreeViewItem>().Last();
            foreach (TreeViewItem item in settingsItem.Items.OfType<TreeViewItem>())
            {
                view.MainContentPanel.Child = null;
                LeftClick(item);
                Assert.NotNull(view.MainContentPanel.Child);
            }

            var general = Assert.IsType<GeneralSettings>(OpenSettings(1));
            general.ProjectName.Text = "Renamed";
            general.CodeQueryTimeout.Text = "7";
            Dispatcher.UIThread.RunJobs();
            general.SaveChanges.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

            Assert.Equal("Renamed", SettingsManager.Load(file).AppName);
            Assert.Contains("CodeQueryTimeout=\"7\"", File.ReadAllText(file));
            general.ProjectName.Text = "JavaSample";
            general.CodeQueryTimeout.Text = "30";
            general.SaveChanges.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>Clicks the Settings tree's item at the index; returns the page it opens.</summary>
        Control OpenSettings(int index)
        {
            LeftClick(m_Session.MainView.LorvoraTreeView.Items.OfType<TreeViewItem>().Last().Items.OfType<TreeViewItem>().ElementAt(index));
            return m_Session.MainView.MainContentPanel.Child;
        }

        /// <summary>
        /// The project reopened with relative entries: Coverage and External Tools list its files
        /// under its folder; in Code To Analyze, Remove takes out the folder of the row clicked
        /// (both forms of its entry), and Edit with OK keeps the folder, file and regex exclusions.
        /// </summary>
        [AvaloniaFact]
        public void SettingsPagesResolveTheProjectsEntriesAgainstItsFolder()
        {
            MainView view = m_Session.MainView;
            foreach (var folder in new[] { "f1", "f2", "f3" })
            {
                Directory.CreateDirectory(Path.Combine(m_Session.Dir, folder));
                view.ConfigSettings.Projects.Name.AddRange(new[] { "Directory:" + Path.Combine(m_Session.Dir, folder), "Directory:" + folder });
            }
            File.WriteAllText(Path.Combine(m_Session.Dir, "f3", "cov.xml"), "<coverage />");
            view.ConfigSettings.CoverageFiles.CoverageFile.Add("f3/cov.xml");
            view.ConfigSettings.Plugins.Plugin.Add("f3/tool.sarif");
            var kept = new[] { "Folder:" + Path.Combine(m_Session.Dir, "gen"), "RegEx:.*Test\\.java" };
            view.ConfigSettings.Excludes.Exclude.AddRange(kept.Append("Project:f1"));
            view.SaveProject(false);
            view.LoadProject(m_Session.ProjectFile);
            GuiSession.WaitUntil(() => view.IsProjectLoaded && view.IsAllQueriesComputed);

            Assert.Equal(Path.Combine(m_Session.Dir, "f3", "cov.xml"), Assert.IsType<CoverageSettings>(OpenSettings(13)).CoverageFiles.Single().Name);
            Assert.Equal(Path.Combine(m_Session.Dir, "f3", "tool.sarif"), Assert.IsType<PluginsSettings>(OpenSettings(12)).ExternalFiles.Single().Name);
            view.ConfigSettings.CoverageFiles.CoverageFile.Clear();
            view.ConfigSettings.Plugins.Plugin.Clear();
            OpenSettings(0);
            GuiMatrixCityTests.Drawn(view);
            TextBlock Link(string folder, string text) => view.MainContentPanel.GetVisualDescendants().OfType<TextBlock>()
                .First(t => (t.Tag as RowInfo)?.Name == Path.Combine(m_Session.Dir, folder) && t.Text == text);

            LeftClick(Link("f1", "Edit"));
            GuiMatrixCityTests.Click(m_Session.Window.OwnedWindows.OfType<VSSelectorWindow>().Single().OkButton);
            Assert.Equal(kept, view.ConfigSettings.Excludes.Exclude);
            var written = File.GetLastWriteTimeUtc(m_Session.ProjectFile);
            GuiMatrixCityTests.Click(view.MainContentPanel.GetLogicalDescendants().OfType<Button>().First(b => b.Name == "VSButton"));
            GuiMatrixCityTests.Click(m_Session.Window.OwnedWindows.OfType<VSSelectorWindow>().Single().CancelButton);
            Assert.Equal(written, File.GetLastWriteTimeUtc(m_Session.ProjectFile));
            GuiMatrixCityTests.Click(view.MainContentPanel.GetLogicalDescendants().OfType<Button>().First(b => b.Name == "VSButton"));
            m_Session.Window.OwnedWindows.OfType<VSSelectorWindow>().Single().Close();
            Assert.Equal(written, File.GetLastWriteTimeUtc(m_Session.ProjectFile));

            LeftClick(Link("f2", "Remove"));
            var projects = view.ConfigSettings.Projects.Name;
            Assert.DoesNotContain(projects, p => p.EndsWith("f2"));
            Assert.Contains("Directory:f1", projects);
            Assert.Contains("Directory:f3", projects);
        }

        /// <summary>
        /// General settings: a name typed and then undone is not saved, and the baseline dialog on
        /// a particular analysis lists each analysis once and keeps its path.
        /// </summary>
        [AvaloniaFact]
        public void GeneralSettingsSaveWhatTheFormShows()
        {
            MainView view = m_Session.MainView;
            var analysis = Directory.GetFiles(Path.Combine(m_Session.Dir, "IxlaVelOut"), "*.jdar").First();
            var baseline = view.ConfigSettings.BuildComparisonSetting;
            (baseline.ProjectMode, baseline.BuildMode, baseline.BuildFileToCompareWith) = ("CurrentProject", "ParticularAnalysisResult", analysis);
            var general = Assert.IsType<GeneralSettings>(OpenSettings(1));

            general.ProjectName.Text = "JavaSample2";
            Dispatcher.UIThread.RunJobs();
            general.ProjectName.Text = "JavaSample";
            GuiMatrixCityTests.Click(general.BaselineSettings);
            var dialog = m_Session.Window.OwnedWindows.OfType<BaselineWindow>().Single();
            var items = dialog.ParticularAnalysis.Items.OfType<ComboBoxItem>().Select(i => i.Content).ToList();
            Assert.Equal(items.Distinct(), items);
            GuiMatrixCityTests.Click(dialog.Ok);
            Assert.False(dialog.ChangedConfig);
            general.SaveChanges.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

            var saved = SettingsManager.Load(m_Session.ProjectFile);
            Assert.Equal("JavaSample", saved.AppName);
            Assert.Equal(analysis, saved.BuildComparisonSetting.BuildFileToCompareWith);
        }

        /// <summary>A stored default debt of one and a half hours passes the debt settings' check.</summary>
        [AvaloniaFact]
        public void DebtSettingsAcceptAFractionalDefaultDebt()
        {
            var debt = m_Session.MainView.ConfigSettings.ProjectDebtSettings.DebtSettings;
            string stored = debt.DebtDefault;
            debt.DebtDefault = System.TimeSpan.FromHours(1.5).Ticks.ToString();
            try
            {
                Assert.Empty(new DebtSettingsPanel(m_Session.MainView).ValidateDebtSettingsForm());
            }
            finally
            {
                debt.DebtDefault = stored;
            }
        }

        /// <summary>A query whose first line only opens brackets is read as a query.</summary>
        [Fact]
        public void AQueryOpeningWithABracketLineIsAnalyzed()
        {
            var query = new Query { QueryString = "// <Name>Wrapped</Name>\n(\nfrom t in Types select t)" };
            QueryAnalyzer.Analyze(query);
            Assert.Equal(QueryType.Query, query.QueryType);
        }

        /// <summary>A scope made from the tree is renamed and removed in the tree.</summary>
        [AvaloniaFact]
        public void AScopeMadeFromTheTreeIsRenamedAndRemovedInTheTree()
        {
            var window = m_Session.Window;
            MainView view = m_Session.MainView;
            view.AddScope();
            GuiMatrixCityTests.Drawn(window);
            var box = window.GetVisualDescendants().OfType<IxlaVel.Windows.MessageBox>().Last();
            box.FindControl<TextBox>("TxtName").Text = "Core";
            var ok = box.GetVisualDescendants().OfType<Button>().First(b => b.Command != null);
            ok.Command.Execute(ok.CommandParameter);
            GuiMatrixCityTests.Drawn(window);
            var scopeView = Assert.IsType<ScopeView>(view.MainContentPanel.Child);
            TreeViewItem Item() => view.LorvoraTreeView.GetLogicalDescendants().OfType<TreeViewItem>().SingleOrDefault(i => i.Tag == scopeView);

            scopeView.ScopeName.Text = "Core2";
            GuiMatrixCityTests.Click(scopeView.SaveScopeButton);
            Assert.Contains(((StackPanel)Item().Header).Children.OfType<TextBlock>().First().Inlines.OfType<Run>(), r => r.Text == "Core2");

            GuiMatrixCityTests.Click(scopeView.GetLogicalDescendants().OfType<Button>().First(b => b.GetLogicalDescendants().OfType<TextBlock>().Any(t => t.Text == "Remove")));
            box = window.GetVisualDescendants().OfType<IxlaVel.Windows.MessageBox>().Last();
            ok = box.GetVisualDescendants().OfType<Button>().First(b => b.Command != null);
            ok.Command.Execute(ok.CommandParameter);
            GuiMatrixCityTests.Drawn(window);
            Assert.Null(Item());
        }

        static void Remove(RulesForm form, TreeViewItem item, Button remove)
        {
            form.RulesTreeView.SettingTreeView.SelectedItem = item;
            Click(remove);
            Name((Window)TopLevel.GetTopLevel(form));
        }

        /// <summary>
        /// Settings ▸ Rules: a removed rule's name takes a new rule; a top-level group added there
        /// is removed; in a rule file, a rule at its top level is removed from the tree and the file,
        /// a group added in a group or a group or rule pasted in it is written to the file, a copied
        /// rule or group whose name is taken is not pasted, a top-level group is removed from the
        /// tree and the file, and a rule file that can't be read is reported and not written over.
        /// </summary>
        [AvaloniaFact]
        public void TheRulesTreeRemovesWhatWasAddedAndFreesTheNames()
        {
            MainView view = m_Session.MainView;
            var window = m_Session.Window;
            view.ShowRulesConfig();
            Drawn(window);
            var form = Assert.IsType<RulesForm>(view.MainContentPanel.Child);
            var tree = form.RulesTreeView;
            Remove(form, tree.GetQueryTreeViewItem(view.ConfigSettings.GetQueryByName("Types with fields")), form.RemoveButton);
            var design = view.ConfigSettings.GetGroupByName("Design");
            tree.AddNewRule(design);
            Name(window, "Types with fields");
            Assert.Contains(design.Queries, q => q.Name == "Types with fields");

            tree.AddNewGroup(null);
            Name(window, "Mine");
            var mine = tree.GetGroupByName("Mine");
            Remove(form, tree.GetGroupTreeViewItem(mine), form.RemoveGroupButton);
            Assert.DoesNotContain(mine, view.ConfigSettings.Queries.Groups);
            Assert.DoesNotContain(tree.GetGroupTreeViewItem(mine), tree.rootItem.Items);

            Click((MenuItem)tree.GetQueryTreeViewItem(tree.GetRuleByName("Types with fields")).ContextMenu.Items[0]);
            Click(tree.GetGroupTreeViewItem(design).ContextMenu.Items.OfType<MenuItem>().Last());
            Assert.Single(design.Queries, q => q.Name == "Types with fields");
            Name(window);

            var path = Path.Combine(m_Session.Dir, "rules.xml");
            File.WriteAllText(path, "<Queries><Query Active=\"True\"><![CDATA[// <Name>Top rule</Name>\nwarnif count > 0 from t in Types select t]]></Query></Queries>");
            var fileForm = new RulesForm(view, new RuleFile { Path = path });
            _ = view.SetChildContent(fileForm);
            Drawn(window);
            var rule = fileForm.RulesTreeView.rootItem.Items.OfType<TreeViewItem>().Single();
            Remove(fileForm, rule, fileForm.RemoveButton);
            Assert.Empty(fileForm.RulesTreeView.rootItem.Items);
            Assert.DoesNotContain("Top rule", File.ReadAllText(path));

            var fileTree = fileForm.RulesTreeView;
            fileTree.AddNewGroup(null);
            Name(window, "File group");
            var fileGroup = fileTree.GetGroupByName("File group");
            fileTree.AddNewGroup(fileGroup);
            Name(window, "Nested group");
            Assert.Contains("Nested group", File.ReadAllText(path));

            var paste = fileTree.GetGroupTreeViewItem(fileGroup).ContextMenu.Items.OfType<MenuItem>().Last();
            Click(fileTree.GetGroupTreeViewItem(fileTree.GetGroupByName("Nested group")).ContextMenu.Items.OfType<MenuItem>().ElementAt(2));
            Click(paste);
            Assert.Single(fileGroup.Groups);
            Name(window);
            _ = TopLevel.GetTopLevel(fileForm).Clipboard.SetTextAsync("<QueryGroup Name=\"Pasted group\" Active=\"True\" />");
            Click(paste);
            Assert.Contains("Pasted group", File.ReadAllText(path));
            _ = TopLevel.GetTopLevel(fileForm).Clipboard.SetTextAsync("<Query><![CDATA[// <Name>Pasted rule</Name>\nwarnif count > 0 from t in Types select t]]></Query>");
            Click(paste);
            Assert.Contains("Pasted rule", File.ReadAllText(path));

            Remove(fileForm, fileTree.GetGroupTreeViewItem(fileGroup), fileForm.RemoveGroupButton);
            Assert.Empty(fileTree.rootItem.Items);
            Assert.DoesNotContain("File group", File.ReadAllText(path));

            File.WriteAllText(path, "<Queries><Group Name=\"Kept\">");
            var brokenForm = new RulesForm(view, new RuleFile { Path = path });
            Name(window);
            _ = view.SetChildContent(brokenForm);
            Drawn(window);
            brokenForm.RulesTreeView.AddNewGroup(null);
            Name(window, "Other group");
            Assert.Equal("<Queries><Group Name=\"Kept\">", File.ReadAllText(path));
        }

        [AvaloniaFact]
        public void SonarQubeTokenIsStoredEncryptedAndReadsBack()
        {
            MainView view = m_Session.MainView;
            string file = m_Session.ProjectFile;
            var form = new SonarQubeSettingsForm(view);
            form.TokenBox.Text = "squ_secret_token";
            form.SaveChanges.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

            Assert.DoesNotContain("squ_secret_token", File.ReadAllText(file));
            Assert.Equal("squ_secret_token", SecureStorage.Decrypt(SettingsManager.Load(file).SonarQube.Token));
        }

        /// <summary>A critical rule with issues, in a group of a group, makes both groups Critical once the reopened project's queries ran.</summary>
        [AvaloniaFact]
        public void ACriticalRuleWithIssuesMakesItsGroupsCritical()
        {
            MainView view = m_Session.MainView;
            string design = "<Group Name=\"Design\" Active=\"True\" ShownInReport=\"True\">";
            File.WriteAllText(m_Session.ProjectFile, File.ReadAllText(Path.Combine(ConsoleTests.Root, "tests/Samples/JavaSample/JavaSample.jdproj"))
                .Replace(design, design + "<Group Name=\"Fields\" Active=\"True\" ShownInReport=\"True\">").Replace("\"False\"><![CDATA[// <Name>", "\"True\"><![CDATA[// <Name>").Replace("select t]]></Query>", "select t]]></Query></Group>"));
            view.LoadProject(m_Session.ProjectFile);
            GuiSession.WaitUntil(() => view.IsProjectLoaded && view.IsAllQueriesComputed);

            Assert.Equal(GalveNo.API.Issue.QueryStatus.Critical, view.ConfigSettings.GetGroupByName("Fields").Status);
            Assert.Equal(GalveNo.API.Issue.QueryStatus.Critical, view.ConfigSettings.GetGroupByName("Design").Status);
        }

        /// <summary>
        /// With no Window over the main view (as under the browser's single view) the two baseline
        /// buttons of General Settings do nothing, where they made a dialog and threw.
        /// </summary>
        [AvaloniaFact]
        public void GeneralSettingsBaselineButtonsUnderASingleViewDoNothing()
        {
            MainView view = m_Session.MainView;
            var general = new GeneralSettings(view);
            var dock = (Panel)view.Parent;
            int index = dock.Children.IndexOf(view);
            dock.Children.Remove(view);
            try
            {
                GuiMatrixCityTests.Click(general.BaselineSettings);
                GuiMatrixCityTests.Click(general.UIBaselineSettings);
            }
            finally
            {
                dock.Children.Insert(index, view);
            }
            Assert.Empty(m_Session.Window.OwnedWindows.OfType<BaselineWindow>());
        }
    }

    public class GuiCppSettingsTests
    {
        /// <summary>The project file the console writes for a compilation database: the dashboard's baseline "define" link opens General Settings, which save a changed standard as it is.</summary>
        [AvaloniaFact]
        public void TheConsolesCppProjectFileOpensGeneralSettingsAndSavesAChangedStandard()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(dir, "compile_commands.json"), "[]");
            Assert.Equal(0, ConsoleTests.Run(Path.Combine(dir, "compile_commands.json"), "/OutDir", dir).ExitCode);
            var project = Path.Combine(dir, "project.cdproj");
            var window = new MainWindow();
            window.Show();
            var view = window.mainView;
            view.LoadProject(project);
            GuiSession.WaitUntil(() => view.IsProjectLoaded && view.IsAllQueriesComputed);
            view.ShowDashboard();
            Dispatcher.UIThread.RunJobs();
            GuiSettingsTests.LeftClick(view.MainContentPanel.GetVisualDescendants().OfType<TextBlock>().First(t => t.Text == "define"));
            var general = Assert.IsType<GeneralSettings>(view.MainContentPanel.Child);
            general.CppStandard.SelectedIndex = 4;
            general.SaveChanges.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            Assert.Equal("C++11", SettingsManager.Load(project).CppStandard.Standard);
            view.IsProjectLoaded = false;
            Directory.Delete(dir, true);
        }
    }
}
