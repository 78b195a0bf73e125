using Avalonia.Controls;

namespace GalveNo.GUI.Settings;

/// <summary>
/// Joins the pieces of the form: the layout that CodeToAnalyze.BuildLayout.axaml.cs builds in code, the
/// row builders of CodeToAnalyze.ProjectItem and CodeToAnalyze.ItemTemplates, and the named controls that CodeToAnalyze.cs uses.
/// </summary>
public partial class CodeToAnalyze
{
    private Button RunAnalysis, RunFullAnalysis, StopAnalysis, VSButton, BuildMonitorButton, ChooseJavaProject, ChooseRustProject, ChooseAdaProject;
    private StackPanel CppButtons;
    private TextBlock IncludePaths, IncludePathsList;
    private ItemsControl ProjectsToAnalyze, AdditionalControl, ExcludesControl;

    private void InitializeComponent()
    {
        BuildLayout();
        RunAnalysis = this.Get<Button>(nameof(RunAnalysis));
        RunFullAnalysis = this.Get<Button>(nameof(RunFullAnalysis));
        StopAnalysis = this.Get<Button>(nameof(StopAnalysis));
        VSButton = this.Get<Button>(nameof(VSButton));
        BuildMonitorButton = this.Get<Button>(nameof(BuildMonitorButton));
        ChooseJavaProject = this.Get<Button>(nameof(ChooseJavaProject));
        ChooseRustProject = this.Get<Button>(nameof(ChooseRustProject));
        ChooseAdaProject = this.Get<Button>(nameof(ChooseAdaProject));
        CppButtons = this.Get<StackPanel>(nameof(CppButtons));
        IncludePaths = this.Get<TextBlock>(nameof(IncludePaths));
        IncludePathsList = this.Get<TextBlock>(nameof(IncludePathsList));
        ProjectsToAnalyze = this.Get<ItemsControl>(nameof(ProjectsToAnalyze));
        AdditionalControl = this.Get<ItemsControl>(nameof(AdditionalControl));
        ExcludesControl = this.Get<ItemsControl>(nameof(ExcludesControl));
    }

    private Control CreateProjectRow(RowInfo row) => BuildProjectItem(row, null);

    private Control CreateAdditionalRow(RowInfo row) => BuildListItem(RemoveAdditionalIncludes_Click);

    private Control CreateExcludeRow(RowInfo row) => BuildListItem(RemoveExclude_Click);
}
