// Stand-in for the engine's project implementation (NDepend.Core.ProjectImpl.Project): the NDepend.API
// IProject over the project file's XML. Each setting reads and writes its element or attribute, so
// the elements this class does not know (queries, boards, city...) are saved back unchanged.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NDepend.Core.APIAugmented;
using NDepend.Helpers;
using NDepend.Path;
using NDepend.Project;
using NDepend.Trend;

namespace NDepend.Core.ProjectImpl
{
    sealed class Project : IProject, IProjectProperties, IProjectCodeToAnalyze, IProjectTrend, IProjectHistoricAnalysisResult, IProjectRuleFiles, IProjectRuleFilesAugmented
    {
        readonly XDocument m_Document;
        IAbsoluteFilePath m_FilePath;

        internal Project(IAbsoluteFilePath filePath, XDocument document)
        {
            m_FilePath = filePath;
            m_Document = document;
            BaselineDuringAnalysis = new ProjectBaseline(this, "BuildComparisonSetting");
            BaselineInUI = new ProjectBaseline(this, "BaselineInUISetting");
        }

        internal XElement Root => m_Document.Root;
        internal XDocument Document => m_Document;
        IAbsoluteDirectoryPath ProjectDirectory => m_FilePath.ParentDirectoryPath;

        internal XElement Element(string name)
        {
            var element = Root.Element(name);
            if (element == null)
            {
                element = new XElement(name);
                Root.Add(element);
            }
            return element;
        }

        internal string Attribute(string element, string attribute) => Root.Element(element)?.Attribute(attribute)?.Value;
        internal void SetAttribute(string element, string attribute, object value) => Element(element).SetAttributeValue(attribute, value);

        List<string> Values(string element, string item) => Root.Element(element)?.Elements(item).Select(e => e.Value).ToList() ?? new List<string>();
        void SetValues(string element, string item, IEnumerable<string> values) => Element(element).ReplaceNodes(values.Select(v => new XElement(item, v)));
        static NDepend.Helpers.IReadOnlyList<T> ReadOnly<T>(IList<T> list) => new ReadOnlyWrappedList<T>(list);

        IAbsoluteDirectoryPath Resolve(string path) => System.IO.Path.GetFullPath(System.IO.Path.Combine(ProjectDirectory.ToString(), path)).ToAbsoluteDirectoryPath();

        void Changed(ProjectSettings settings) => SettingsChanged?.Invoke(this, settings);

        #region IProject
        public IProjectProperties Properties => this;
        public IProjectCodeToAnalyze CodeToAnalyze => this;
        public IProjectBaseline BaselineDuringAnalysis { get; }
        public IProjectBaseline BaselineInUI { get; }
        public IProjectTrend Trend => this;
        public IProjectHistoricAnalysisResult HistoricAnalysisResult => this;
        public IProjectRuleFiles RuleFiles => this;
        public IProjectCodeQueries CodeQueries => new NDepend.Core.API.ProjectCodeQueries(this);
        public IProjectReport Report => throw new NotSupportedException();
        public IProjectCoverage Coverage => throw new NotSupportedException();
        public IProjectDesignValidation DesignValidation => new NDepend.AnalysisImpl.ProjectDesignValidation(Root.Element("UMLFiles"), ProjectDirectory.ToString());
        public IProjectExternalTools ExternalTools => throw new NotSupportedException();
        public IProjectDisabledWarnings DisabledWarnings => throw new NotSupportedException();
        public IProjectSourceFilesRebasing SourceFilesRebasing => throw new NotSupportedException();
        public IProjectGraphFiles GraphFiles => throw new NotSupportedException();
        public IProjectDebtSettings DebtSettings => throw new NotSupportedException();
        public IProjectPathVariables PathVariables => throw new NotSupportedException();
        public IProjectRef GetProjectRef(DateTime dateLastTouched) => new ProjectRef(Name, m_FilePath, dateLastTouched);
        public event Action<IProject, ProjectSettings> SettingsChanged;
        #endregion

        /// <summary>
        /// The debt settings Settings > Debt writes (ProjectDebtSettings/DebtSettings, durations in
        /// ticks); a value the project file does not hold keeps its default.
        /// </summary>
        internal NDepend.TechnicalDebt.DebtSettings GetDebtSettings()
        {
            var settings = new NDepend.TechnicalDebt.DebtSettings();
            var element = Root.Element("ProjectDebtSettings")?.Element("DebtSettings");
            string Value(string name) => element?.Element(name)?.Value;
            double Number(string name, double value) => double.TryParse(Value(name), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : value;
            TimeSpan Ticks(string name, TimeSpan value) => long.TryParse(Value(name), out var v) ? new TimeSpan(v) : value;
            settings.DebtDefault = Ticks("DebtDefault", settings.DebtDefault);
            settings.AnnualInterestDefault = Ticks("AnnualInterestDefault", settings.AnnualInterestDefault);
            settings.DebtStringFormat = Value("DebtStringFormat") ?? settings.DebtStringFormat;
            settings.Currency = Value("Currency") ?? settings.Currency;
            if (Enum.TryParse(Value("CurrencyLocation"), out BeforeAfter location)) settings.CurrencyLocation = location;
            settings.EstimatedNumberOfManDayToDevelop1000LogicalLinesOfCode = Number("EstimatedNumberOfManDayToDevelop1000LogicalLinesOfCode", settings.EstimatedNumberOfManDayToDevelop1000LogicalLinesOfCode);
            settings.MoneyPerManHour = Number("MoneyPerManHour", settings.MoneyPerManHour);
            settings.NumberOfWorkDayPerYear = (ushort)Number("NumberOfWorkDayPerYear", settings.NumberOfWorkDayPerYear);
            settings.NumberOfWorkHourPerDay = Number("NumberOfWorkHourPerDay", settings.NumberOfWorkHourPerDay);
            settings.SetRatingThresholds(Number("A2B_RatingThreshold", settings.A2B_RatingThreshold), Number("B2C_RatingThreshold", settings.B2C_RatingThreshold),
                Number("C2D_RatingThreshold", settings.C2D_RatingThreshold), Number("D2E_RatingThreshold", settings.D2E_RatingThreshold));
            settings.SetSeverityThresholds(Ticks("Info2Minor_SeverityThreshold", settings.Info2Minor_SeverityThreshold), Ticks("Minor2Major_SeverityThreshold", settings.Minor2Major_SeverityThreshold),
                Ticks("Major2Critical_SeverityThreshold", settings.Major2Critical_SeverityThreshold), Ticks("Critical2Blocker_SeverityThreshold", settings.Critical2Blocker_SeverityThreshold));
            return settings;
        }

        #region IProjectProperties
        public string Name
        {
            get => Root.Attribute("AppName")?.Value ?? m_FilePath.FileNameWithoutExtension;
            set { Root.SetAttributeValue("AppName", value); Changed(ProjectSettings.Name); }
        }

        public IDirectoryPath OutputDir
        {
            get => Resolve(Root.Element("OutputDir")?.Value ?? "");
            set { Element("OutputDir").Value = value.ToString(); Changed(ProjectSettings.OutputDirectoryPath); }
        }

        public IAbsoluteFilePath FilePath
        {
            get => m_FilePath;
            set => m_FilePath = value;
        }

        public TemporaryProjectMode TemporaryProjectMode => TemporaryProjectMode.None;

        public bool KeepXmlFiles
        {
            get => string.Equals(Attribute("OutputDir", "KeepXmlFiles"), "True", StringComparison.OrdinalIgnoreCase);
            set => SetAttribute("OutputDir", "KeepXmlFiles", value ? "True" : "False");
        }

        public bool MergeCodeGeneratedByCompiler { get; set; }

        public Version ProjectFileWrittenByProductVersion => Version.TryParse(Root.Attribute("FileWrittenByProductVersion")?.Value, out var v) ? v : null;

        public bool ZipSourceFiles
        {
            get => string.Equals(Root.Element("ZipSourceFiles")?.Value, "True", StringComparison.OrdinalIgnoreCase);
            set => Element("ZipSourceFiles").Value = value ? "True" : "False";
        }
        #endregion

        #region IProjectCodeToAnalyze
        public NDepend.Helpers.IReadOnlyList<string> ApplicationProjectsNames => ReadOnly(Values("Projects", "Name"));
        public NDepend.Helpers.IReadOnlyList<string> ThirdPartyProjectsNames => ReadOnly(Values("FrameworkProjects", "Name"));
        public NDepend.Helpers.IReadOnlyList<string> Excludes => ReadOnly(Values("Excludes", "Exclude"));

        public void AddExclude(string exclude)
        {
            if (Values("Excludes", "Exclude").Contains(exclude)) return;
            Element("Excludes").Add(new XElement("Exclude", exclude));
            Changed(ProjectSettings.CodeToAnalyze_ApplicationComponents);
        }

        public void RemoveExclude(string exclude)
        {
            Root.Element("Excludes")?.Elements("Exclude").Where(e => e.Value == exclude).Remove();
            Changed(ProjectSettings.CodeToAnalyze_ApplicationComponents);
        }

        public NDepend.Helpers.IReadOnlyList<IDirectoryPath> Directories => ReadOnly(DirectoriesAbsolute.Cast<IDirectoryPath>().ToList());
        public NDepend.Helpers.IReadOnlyList<IAbsoluteDirectoryPath> DirectoriesAbsolute => ReadOnly(Values("Dirs", "Dir").Select(Resolve).ToList());

        public void SetApplicationProjects(IEnumerable<IAbsoluteFilePath> assembliesPath)
        {
            SetValues("Projects", "Name", assembliesPath.Select(p => p.ToString()));
            Changed(ProjectSettings.CodeToAnalyze_ApplicationComponents);
        }

        /// <summary>Folders are analysed as Directory:path entries.</summary>
        public void SetApplicationFolders(IEnumerable<string> assembliesPath)
        {
            SetValues("Projects", "Name", assembliesPath.Select(p => "Directory:" + p));
            Changed(ProjectSettings.CodeToAnalyze_ApplicationComponents);
        }
        #endregion

        #region IProjectTrend (element TrendMetrics)
        public bool UseCustomLogFrequencyAndLabelValues
        {
            get => string.Equals(Attribute("TrendMetrics", "UseCustomLog"), "True", StringComparison.OrdinalIgnoreCase);
            set => SetAttribute("TrendMetrics", "UseCustomLog", value ? "True" : "False");
        }

        public LogRecurrence CustomLogRecurrence
        {
            get => Enum.TryParse(Attribute("TrendMetrics", "LogRecurrence"), out LogRecurrence r) ? r : LogRecurrence.Default;
            set => SetAttribute("TrendMetrics", "LogRecurrence", (int)value);
        }

        public TrendMetricsLogLabel CustomLogLabel
        {
            get => Enum.TryParse(Attribute("TrendMetrics", "LogLabel"), out TrendMetricsLogLabel l) ? l : TrendMetricsLogLabel.Default;
            set => SetAttribute("TrendMetrics", "LogLabel", (int)value);
        }

        public bool UseCustomTrendStoreDirectory
        {
            get => string.Equals(Attribute("TrendMetrics", "UseCustomDir"), "True", StringComparison.OrdinalIgnoreCase);
            set => SetAttribute("TrendMetrics", "UseCustomDir", value ? "True" : "False");
        }

        public IDirectoryPath CustomTrendStoreDirectory
        {
            get => string.IsNullOrEmpty(Attribute("TrendMetrics", "CustomDir")) ? null : Resolve(Attribute("TrendMetrics", "CustomDir"));
            set => SetAttribute("TrendMetrics", "CustomDir", value?.ToString());
        }

        /// <summary>The custom directory when used, otherwise TrendMetrics under the output directory.</summary>
        public IAbsoluteDirectoryPath TrendStoreDirectory => UseCustomTrendStoreDirectory && CustomTrendStoreDirectory != null
            ? (IAbsoluteDirectoryPath)CustomTrendStoreDirectory
            : ((IAbsoluteDirectoryPath)OutputDir).GetChildDirectoryWithName("TrendMetrics");

        public string GetTrendMetricsSettingsDescription(LogRecurrence defaultLogRecurrence, TrendMetricsLogLabel defaultLogLabel)
        {
            var recurrence = UseCustomLogFrequencyAndLabelValues ? CustomLogRecurrence : defaultLogRecurrence;
            var label = UseCustomLogFrequencyAndLabelValues ? CustomLogLabel : defaultLogLabel;
            return "Trend metrics logged: " + ProjectBaseline.Words(recurrence.ToString()) + ", labelled with " + ProjectBaseline.Words(label.ToString()) +
                ", in {" + TrendStoreDirectory + "}";
        }

        public NDepend.Helpers.IReadOnlyList<ChartSettings> ChartsSettings
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }
        #endregion

        #region IProjectHistoricAnalysisResult (element HistoricAnalysisResult)
        public LogRecurrence PersistRecurrence
        {
            get => Enum.TryParse(Attribute("HistoricAnalysisResult", "PersistRecurrence"), out LogRecurrence r) ? r : LogRecurrence.Default;
            set => SetAttribute("HistoricAnalysisResult", "PersistRecurrence", (int)value);
        }

        public bool UseCustomHistoricAnalysisResultDirectory
        {
            get => string.Equals(Attribute("HistoricAnalysisResult", "UseCustomDir"), "True", StringComparison.OrdinalIgnoreCase);
            set => SetAttribute("HistoricAnalysisResult", "UseCustomDir", value ? "True" : "False");
        }

        public IDirectoryPath CustomHistoricAnalysisResultDirectory
        {
            get => string.IsNullOrEmpty(Attribute("HistoricAnalysisResult", "CustomDir")) ? null : Resolve(Attribute("HistoricAnalysisResult", "CustomDir"));
            set => SetAttribute("HistoricAnalysisResult", "CustomDir", value?.ToString());
        }

        public IAbsoluteDirectoryPath HistoricAnalysisResultDirectory => UseCustomHistoricAnalysisResultDirectory && CustomHistoricAnalysisResultDirectory != null
            ? (IAbsoluteDirectoryPath)CustomHistoricAnalysisResultDirectory
            : (IAbsoluteDirectoryPath)OutputDir;

        public string GetHistoricAnalysisResultSettingsDescription() =>
            "Analysis results persisted: " + ProjectBaseline.Words(PersistRecurrence.ToString()) + ", in {" + HistoricAnalysisResultDirectory + "}";
        #endregion

        #region IProjectRuleFiles (element RuleFiles)
        public NDepend.Helpers.IReadOnlyList<IRuleFileRef> RuleFilesRef => ReadOnly(
            (Root.Element("RuleFiles")?.Elements("RuleFile") ?? Enumerable.Empty<XElement>())
                .Select(e => (IRuleFileRef)new RuleFileRef(e.Attribute("Path")?.Value.ToAbsoluteFilePath(), !string.Equals(e.Attribute("Active")?.Value, "False", StringComparison.OrdinalIgnoreCase)))
                .ToList());

        XElement RuleFileElement(IFilePath filePath) => Root.Element("RuleFiles")?.Elements("RuleFile").FirstOrDefault(e => e.Attribute("Path")?.Value == filePath.ToString());

        public bool TryAdd(IFilePath filePath, bool active)
        {
            if (RuleFileElement(filePath) != null) return false;
            Element("RuleFiles").Add(new XElement("RuleFile", new XAttribute("Path", filePath.ToString()), new XAttribute("Active", active ? "True" : "False")));
            return true;
        }

        public bool TryChangeRuleFileRefActivation(IFilePath filePath, bool active)
        {
            var element = RuleFileElement(filePath);
            element?.SetAttributeValue("Active", active ? "True" : "False");
            return element != null;
        }

        public bool TryChangeRuleFileRefPath(IFilePath filePathOld, IFilePath filePathNew)
        {
            var element = RuleFileElement(filePathOld);
            element?.SetAttributeValue("Path", filePathNew.ToString());
            return element != null;
        }

        public bool TryRemove(IFilePath filePath)
        {
            var element = RuleFileElement(filePath);
            element?.Remove();
            return element != null;
        }

        public void SetAllRuleFilesRef(List<IRuleFileRef> ruleFilesRef)
        {
            Element("RuleFiles").ReplaceNodes(ruleFilesRef.Select(r =>
                new XElement("RuleFile", new XAttribute("Path", r.Path.ToString()), new XAttribute("Active", r.IsActive ? "True" : "False"))));
        }

        sealed class RuleFileRef : IRuleFileRef
        {
            internal RuleFileRef(IFilePath path, bool isActive)
            {
                Path = path;
                IsActive = isActive;
            }

            public IFilePath Path { get; }
            public bool IsActive { get; }
        }
        #endregion
    }

    /// <summary>A baseline setting: the attributes of BuildComparisonSetting (during analysis) or BaselineInUISetting (in the UI).</summary>
    sealed class ProjectBaseline : IProjectBaseline
    {
        readonly Project m_Project;
        readonly string m_Element;

        internal ProjectBaseline(Project project, string element)
        {
            m_Project = project;
            m_Element = element;
        }

        string Get(string attribute) => m_Project.Attribute(m_Element, attribute);
        void Set(string attribute, object value) => m_Project.SetAttribute(m_Element, attribute, value);

        public BaselineProjectMode ProjectMode
        {
            get => Enum.TryParse(Get("ProjectMode"), out BaselineProjectMode m) ? m : BaselineProjectMode.DontCompare;
            set => Set("ProjectMode", value);
        }

        public BaselineAnalysisResultMode AnalysisResultMode
        {
            get => Enum.TryParse(Get("BuildMode"), out BaselineAnalysisResultMode m) ? m : BaselineAnalysisResultMode.MostRecentAnalysisResultAvailable;
            set => Set("BuildMode", value);
        }

        public uint AnalysisResultCreatedNDaysAgo
        {
            get => uint.TryParse(Get("NDaysAgo"), out var n) ? n : 0;
            set => Set("NDaysAgo", value);
        }

        public IFilePath OtherProjectFilePath
        {
            get => string.IsNullOrEmpty(Get("ProjectFileToCompareWith")) ? null : Get("ProjectFileToCompareWith").ToAbsoluteFilePath();
            set => Set("ProjectFileToCompareWith", value?.ToString());
        }

        public IFilePath ParticularAnalysisResultFilePath
        {
            get => string.IsNullOrEmpty(Get("BuildFileToCompareWith")) ? null : Get("BuildFileToCompareWith").ToAbsoluteFilePath();
            set => Set("BuildFileToCompareWith", value?.ToString());
        }

        public string GetBaselineSettingsDescription()
        {
            if (ProjectMode == BaselineProjectMode.DontCompare) return "No baseline: the analysis is not compared";
            string result;
            switch (AnalysisResultMode)
            {
                case BaselineAnalysisResultMode.NDaysAgoAnalysisResult:
                    result = "the analysis result made " + AnalysisResultCreatedNDaysAgo + " days ago";
                    break;
                case BaselineAnalysisResultMode.ParticularAnalysisResult:
                    result = "the analysis result {" + ParticularAnalysisResultFilePath + "}";
                    break;
                default:
                    result = "the most recent analysis result available";
                    break;
            }
            return "Compared with " + result + (ProjectMode == BaselineProjectMode.AnotherProject ? " of the project {" + OtherProjectFilePath + "}" : " of this project");
        }

        /// <summary>AtMostOnceADay becomes "at most once a day".</summary>
        internal static string Words(string name) => string.Concat(name.Select((c, i) => i > 0 && char.IsUpper(c) ? " " + char.ToLowerInvariant(c) : i == 0 ? char.ToLowerInvariant(c).ToString() : c.ToString()));
    }

    /// <summary>Loads and saves the project files for the NDepend.API.</summary>
    sealed class ProjectManager : IProjectManager
    {
        public IProject LoadProject(IAbsoluteFilePath projectFilePath)
        {
            if (!ProjectHelper.TryLoadProjectFromFile(projectFilePath, out var project, out var reason)) throw new InvalidOperationException(reason);
            return project;
        }

        public void SaveProject(IProject project)
        {
            var impl = (Project)project;
            if (!ProjectHelper.TrySave(impl.Document, impl.FilePath, out var reason)) throw new InvalidOperationException(reason);
        }

        public IProject CreateBlankProject(IAbsoluteFilePath projectFilePath, string projectName)
        {
            if (!ProjectHelper.TrySaveBlankProjectToFile(projectName, projectFilePath, out var reason)) throw new InvalidOperationException(reason);
            return LoadProject(projectFilePath);
        }

        public NDepend.Helpers.IReadOnlyList<IProjectRef> GetMostRecentlyUsedProjects() => throw new NotSupportedException();
        public IProject CreateTemporaryProject(ICollection<IAbsoluteFilePath> applicationProjects, TemporaryProjectMode temporaryProjectMode) => throw new NotSupportedException();
        public bool ShowDialogSelectProjects(IntPtr ownerWindowHandle, out ICollection<IAbsoluteFilePath> applicationProjects) => throw new NotSupportedException();
        public bool ShowDialogSelectProjects(IntPtr ownerWindowHandle, ICollection<IAbsoluteFilePath> applicationProjectsIn, out ICollection<IAbsoluteFilePath> applicationProjectsOut) => throw new NotSupportedException();
        public bool ShowDialogChooseAnExistingProject(IntPtr ownerWindowHandle, out IProject project) => throw new NotSupportedException();
    }
}
