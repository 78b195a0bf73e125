/*
 * Creates each settings page or form on first request, passing it the main window, and caches it
 * in a field so that later calls return the same instance. Nothing in this class clears a cache,
 * so each page keeps its state for as long as the manager lives. Rules pages are cached in two
 * ways: one default page, plus one page for each rule file.
 */
using System.Collections.Generic;
using GalveNo.GUI.Components;

namespace GalveNo.GUI.Settings;

// Manages settings pages / forms
class GUISettingsManager
{
    /// <summary>
    /// Set only by the constructor and handed to every page constructor below.
    /// </summary>
    MainView m_MainWindow;
    RulesForm m_RulesForm;
    QueriesForm m_QueriesForm;
    QualityGatesForm m_QualityGatesForm;
    CodeToAnalyze m_CodeToAnalyzeForm;
    GeneralSettings m_GeneralSettings;
    DebtSettingsPanel m_DebtSettings;
    ReportingSettings m_ReportingSettings;
    PluginsSettings m_PluginsSettings;
    CoverageSettings m_CoverageSettings;
    SonarQubeSettingsForm m_SonarSettings;
    GuiSettings m_GUISettings;
    CodeCitySettings m_CodeCitySettings;
    MetricsForm m_MetricsForm;
    CodingSkills m_Skills;
    ChartForm m_ChartForm;
    /// <summary>
    /// The file-specific forms live apart from m_RulesForm, so the default rules form and a form
    /// for a given rule file are never the same instance.
    /// </summary>
    readonly Dictionary<RuleFile, RulesForm> m_RulesForms = new();

    public GUISettingsManager(MainView mainWindow)
    {
        m_MainWindow = mainWindow;
    }

    public ChartForm GetChartForm()
    {
        if (m_ChartForm == null) m_ChartForm = new ChartForm(m_MainWindow);
        return m_ChartForm;
    }

    public CodingSkills GetSkills()
    {
        if (m_Skills == null) m_Skills = new CodingSkills(m_MainWindow);
        return m_Skills;
    }

    public SonarQubeSettingsForm GetSonarQubeSettings()
    {
        if (m_SonarSettings == null) m_SonarSettings = new SonarQubeSettingsForm(m_MainWindow);
        return m_SonarSettings;
    }

    public GuiSettings GetGUISettings()
    {
        if (m_GUISettings == null) m_GUISettings = new GuiSettings(m_MainWindow);
        return m_GUISettings;
    }

    public CodeCitySettings GetCodeCitySettings()
    {
        if (m_CodeCitySettings == null) m_CodeCitySettings = new CodeCitySettings(m_MainWindow);
        return m_CodeCitySettings;
    }

    public DebtSettingsPanel GetDebtSettings()
    {
        if (m_DebtSettings == null) m_DebtSettings = new DebtSettingsPanel(m_MainWindow);
        return m_DebtSettings;
    }

    public GeneralSettings GetGeneralSettings()
    {
        if (m_GeneralSettings == null) m_GeneralSettings = new GeneralSettings(m_MainWindow);
        return m_GeneralSettings;
    }

    public CodeToAnalyze GetCodeToAnalyzeForm()
    {
        if (m_CodeToAnalyzeForm == null) m_CodeToAnalyzeForm = new CodeToAnalyze(m_MainWindow);
        // This check runs on every request, not just when the form is created, so the cached form
        // is checked again each time it is fetched.
        m_CodeToAnalyzeForm.CheckLanguage();
        return m_CodeToAnalyzeForm;
    }

    public QualityGatesForm GetQualityGatesForm()
    {
        if (m_QualityGatesForm == null) m_QualityGatesForm = new QualityGatesForm(m_MainWindow);
        return m_QualityGatesForm;
    }

    public QueriesForm GetQueriesForm()
    {
        if (m_QueriesForm == null) m_QueriesForm = new QueriesForm(m_MainWindow);
        return m_QueriesForm;
    }

    public MetricsForm GetMetricsForm()
    {
        if (m_MetricsForm == null) m_MetricsForm = new MetricsForm(m_MainWindow);
        return m_MetricsForm;
    }

    public RulesForm GetRulesForm()
    {
        if (m_RulesForm == null) m_RulesForm = new RulesForm(m_MainWindow);
        return m_RulesForm;
    }


    /// <summary>
    /// Keyed by the RuleFile under the dictionary's default equality. For example, calling twice
    /// with file A returns one form, and file B then gets a second one. A null rulesFile makes the
    /// dictionary throw ArgumentNullException.
    /// </summary>
    public RulesForm GetRulesForm(RuleFile rulesFile)
    {
        if (!m_RulesForms.ContainsKey(rulesFile))
            m_RulesForms[rulesFile] = new RulesForm(m_MainWindow, rulesFile);

        return m_RulesForms[rulesFile];
    }

    /// <summary>
    /// The reporting, plugins and coverage getters use the same create-once pattern as the settings
    /// getters above.
    /// </summary>
    public ReportingSettings GetReportingPanel()
    {
        if (m_ReportingSettings == null) m_ReportingSettings = new ReportingSettings(m_MainWindow);

        return m_ReportingSettings;
    }

    public PluginsSettings GetPluginsPanel()
    {
        if (m_PluginsSettings == null) m_PluginsSettings = new PluginsSettings(m_MainWindow);

        return m_PluginsSettings;
    }

    public CoverageSettings GetCoveragePanel()
    {
        if (m_CoverageSettings == null) m_CoverageSettings = new CoverageSettings(m_MainWindow);

        return m_CoverageSettings;
    }

}
