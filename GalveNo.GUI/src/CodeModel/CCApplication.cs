/*
 * Holds the state of one loaded code-analysis application as a lazily created shared instance, and
 * routes work to a platform proxy chosen at start-up. PlatformProxy is set by InitProxy or its
 * setter, and LoadProject, InitMetrics and InitBrowserProxy all go through it. Analysis results
 * sit in shared collections (rules, quality gates, scores, source files, metrics) that the lookup
 * helpers read with fallbacks such as "Pass" or 0. Recycle empties these collections so the next
 * load starts over. CheckFalsePositives and GetPreviousAnalysis work only on the loaded source
 * files and the analysis list passed in.
 */
using Avalonia.Controls;
using Avalonia.Media.Imaging;
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using Newtonsoft.Json;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Avalonia.Media;
using Avalonia.Data.Converters;
using Avalonia.Data;
using AvaloniaEdit.Editing;
using GalveNo.GUI;
using GalveNo.API.Analysis;
using System.Runtime.CompilerServices;
using GalveNo.API;
using GalveNo.API.Licensing;
using System.Net.WebSockets;
using CommandLine;
using static GalveNo.GUI.Notifications.WebSocketsNotifications;
using GalveNo.API.Issue;
using GalveNo.GUI.Notifications;
using XDepend.Proxy;
using Avalonia.Controls.Shapes;
using LoadingIndicators.Avalonia;

namespace GalveNo.CodeModel
{
    public class CCApplication
    {
        /// <summary>
        /// Main proxy that LoadProject, InitMetrics and InitBrowserProxy call; on the desktop
        /// InitProxy sets it to the C++ proxy when one is created, in the browser to a
        /// BrowserPlatformProxy.
        /// </summary>
        private IPlatformProxy m_PlatformProxy;
        private IPlatformProxy m_JavaPlatformProxy; //Java
        private IPlatformProxy m_CppPlatformProxy; //Cpp

        [JsonIgnore]
        private bool m_isBaseLine = false;
        public bool IsAda = false;

        [JsonIgnore]
        public GalveNo.API.Analysis.Programminglanguage Programminglanguage;


        private string m_SourceFolder;

        private string m_ArtifactOutputFolder;

        /// <summary>
        /// Backing field of the lazily created shared instance that GetInstance returns and
        /// SetInstance replaces.
        /// </summary>
        private static CCApplication m_Instance;

        /// <summary>
        /// Read by InitProxy to choose the WebSocket-backed browser proxy over the desktop proxies,
        /// so it has to be set before InitProxy runs.
        /// </summary>
        public static bool IsBrowser;
        public static bool IsSwift;

        [JsonIgnoreAttribute]
        private List<IXRule> m_Rules = new List<IXRule> ();

        /// <summary>
        /// Rules keyed by a string type name; Recycle empties it together with m_Rules.
        /// </summary>
        [JsonIgnoreAttribute]
        private Dictionary<string, IXRule> m_RulesByType = new Dictionary<string, IXRule> ();

        /// <summary>
        /// Quality gate name mapped to its status; GetQualityGateStatus reads names absent here as
        /// "Pass".
        /// </summary>
        [JsonIgnoreAttribute]
        private Dictionary<string, string> m_QualityGates = new Dictionary<string, string> ();

        private bool m_CodeWasChanged = false;
        private bool m_CodeWasAdded = false;

        private bool m_IsComparing = false;

        private bool m_IsCProject = false;


        private bool m_IsPhysical = false;

        /// <summary>
        /// Null means the trend metrics have not been fetched yet; InitMetrics fills it once, and
        /// Recycle sets it back to null to force a new fetch.
        /// </summary>
        private List<TrendMetricsData> m_allmetricsData = null;

        public TrendMetricsData CurrentMetricsData = null;

        public TrendMetricsData BaselineMetricsData = null;

        [JsonIgnore] public IXQueryGroup RulesRootGroup = null;

        [JsonIgnore] public IXQueryGroup QueriesRootGroup = null;
        
        public string Language;

        /// <summary>
        /// File id mapped to a path on disk; CheckFalsePositives reads each path, and
        /// GetIdBySourceFile searches the values.
        /// </summary>
        public Dictionary<uint, string> SourceFiles = new Dictionary<uint, string>();
        public Dictionary<uint, string> HtmlSources = new Dictionary<uint, string>();
        public List<string> FalsePositives = new List<string>();

        /// <summary>
        /// Score name mapped to its value; GetScore returns 0 for a missing name.
        /// </summary>
        public Dictionary<string, int> Scores = new Dictionary<string, int>();
        private Dictionary<string, int> m_QueriesRowstByName = new Dictionary<string, int>();

        private List<CCAnalysis> m_AllAnalysis = new List<CCAnalysis>();

        private string analysisDate = "";

        private IXProjectSettings m_projectSettings = null;

        public List<TrendMetricsData> AllmetricsData {  get => m_allmetricsData; set => m_allmetricsData = value; }

        private int m_PercentageCoverage = 0;
        
        private bool m_CoverageDataAvailable = false;

        private List<CLogEntry> m_Logs = new List<CLogEntry> ();


        private CCApplication m_Baseline = null;

        

        /// <summary>
        /// Empties the rule, gate, source, false-positive, score, analysis and query-row
        /// collections and drops the cached metrics, so the next InitMetrics asks the proxy again.
        /// Proxies, folders, counters, logs and the baseline keep their values.
        /// </summary>
        public void Recycle()
        {
            m_Rules.Clear();
            m_RulesByType.Clear ();
            m_QualityGates.Clear();
            SourceFiles.Clear();
            HtmlSources.Clear();
            FalsePositives.Clear();
            Scores.Clear();
            m_AllAnalysis.Clear();
            m_QueriesRowstByName.Clear();
            m_AllAnalysis.Clear();
            AllmetricsData = null;
        }

        /// <summary>
        /// Creates the shared instance on the first call; later calls return that same object until
        /// SetInstance replaces it.
        /// </summary>
        public static CCApplication GetInstance()
        {
            if (m_Instance == null)
                m_Instance = new CCApplication();
            return m_Instance;
        }

        public static void SetInstance(CCApplication application)
        {
            m_Instance= application;
        }

        /// <summary>
        /// Being async void, the caller cannot await the connection or observe its exceptions; when
        /// PlatformProxy is not a BrowserPlatformProxy the call does nothing.
        /// </summary>
        public async void InitBrowserProxy(string wsAddress)
        {
            if (PlatformProxy is BrowserPlatformProxy proxy)
            {
                await proxy.InitializeAsync(wsAddress);
            }
        }



        /// <summary>
        /// Unknown gate names count as passing, so a gate the analysis never reported shows "Pass".
        /// </summary>
        public string GetQualityGateStatus(string name) 
        {
            if (m_QualityGates.ContainsKey(name))
                return m_QualityGates[name];
            else
                return "Pass";
        }


        /// <summary>
        /// In the browser a single BrowserPlatformProxy receives WebSocket notifications. On the
        /// desktop the factory creates the C++ and Java proxies, which share one
        /// DesktopNotifications object, and the same callback is passed to every proxy that gets
        /// initialised.
        /// </summary>
        public void InitProxy (MainView mainView, Action<LicenseData, string, Programminglanguage > action)
        {
            if (IsBrowser)
            {
                var proxyNotifications = new WebSocketsNotifications(mainView);
                PlatformProxy = new BrowserPlatformProxy(proxyNotifications);
                PlatformProxy.Init(proxyNotifications, action);
            }
            else
            {
                CppPlatformProxy = PlatformManagerFactory.CreateInstance(Programminglanguage.CPP);
                var proxyNotifications = new DesktopNotifications(mainView);

                // Only a created C++ proxy becomes PlatformProxy; when the factory returns null,
                // PlatformProxy keeps its previous value.
                if (CppPlatformProxy != null)
                {
                    PlatformProxy = CppPlatformProxy;
                    CppPlatformProxy.Init(proxyNotifications, action);
                }

                // The Java proxy is initialised but not assigned to PlatformProxy, so calls made
                // through PlatformProxy do not reach it.
                JavaPlatformProxy = PlatformManagerFactory.CreateInstance(Programminglanguage.JAVA);
                if(JavaPlatformProxy != null)
                JavaPlatformProxy.Init(proxyNotifications, action);
            }
        }

        public void LoadProject(string projectFile)
        {
            PlatformProxy.LoadProject(projectFile);

        }

        public string CreateProject(string projectName, string projectPath)
        {
            return "";
        }

        /// <summary>
        /// Linear scan that compares paths case-insensitively. When two ids share a path, the first
        /// one met in dictionary enumeration order wins; null means no match.
        /// </summary>
        public uint? GetIdBySourceFile(Dictionary<uint, string> sourceFiles, string sourceFile)
        {
            foreach (var kvp in sourceFiles)
            {
                if (kvp.Value.Equals(sourceFile, StringComparison.OrdinalIgnoreCase))
                {
                    return kvp.Key;
                }
            }
            return null;
        }


        /// <summary>
        /// Fetches trend metrics only while AllmetricsData is null. The callback gets true at once
        /// when data is already cached, or otherwise after the proxy delivers all trend data plus
        /// the current and baseline snapshots.
        /// </summary>
        public void InitMetrics(Action<bool> action)
        {
            if (GetInstance().AllmetricsData == null)
            {
                GetInstance().PlatformProxy.GetMetricsData((metrics , currentMetrics,baselineMetrics) =>
                {
                    AllmetricsData = metrics;
                    CurrentMetricsData = currentMetrics;
                    BaselineMetricsData = baselineMetrics;
                    action?.Invoke(true);
                });
            }
            else
                action?.Invoke(true);
        }

        /// <summary>
        /// A missing file yields an empty string instead of an exception.
        /// </summary>
        public string GetFileContent(string filePath)
        {
            if(File.Exists(filePath))
            return File.ReadAllText(filePath);
            else return "";
        }

        public void SetArtifactsFolder(string path)
        {
            ArtifactOutputFolder = path;
        }

        [JsonIgnore]
        public int PercentageCoverage
        {
            get => m_PercentageCoverage; set => m_PercentageCoverage = value;
        }

        public int GetScore(string name)
        {
            if (Scores.ContainsKey(name))
                return Scores[name];
            else
                return 0;
        }

        public string AnalysisDate
        {
            get => analysisDate; set => analysisDate = value;
        }

        [JsonIgnore]
        public IXProjectSettings ProjectSettings
        {
            get => m_projectSettings; set => m_projectSettings = value;
        }

        [JsonIgnore]
        public CCApplication Baseline
        {
            get => m_Baseline; set => m_Baseline = value;
        }

        public bool CoverageDataAvailable
        {
            get => m_CoverageDataAvailable; set => m_CoverageDataAvailable = value;
        }
        public Dictionary<string, int> QueriesRowstByName
        {
            get => m_QueriesRowstByName; set => m_QueriesRowstByName = value;
        }

        [JsonIgnore]
        public bool CodeWasChanged
        {
            get => m_CodeWasChanged; set => m_CodeWasChanged = value;
        }

        [JsonIgnore]
        public bool CodeWasAdded
        {
            get => m_CodeWasAdded; set => m_CodeWasAdded = value;
        }

        [JsonIgnore]
        public List<IXRule> Rules 
        {
            get => m_Rules; set => m_Rules = value;
        }

        [JsonIgnore]
        public Dictionary<string,IXRule> RulesByType
        {
            get => m_RulesByType; set => m_RulesByType = value;
        }


        public List<CLogEntry> Logs
        {
            get => m_Logs; set => m_Logs = value;
        }

        public string ArtifactOutputFolder
        {
            get => m_ArtifactOutputFolder; set => m_ArtifactOutputFolder = value;
        }

        public bool IsBaseLine
        {
            get => m_isBaseLine; set => m_isBaseLine = value;
        }


        [JsonIgnore]
        public List<string> DirsWhereToFindProjects = new List<string>();

        public int MaintainabilityIndex { get; set; } = 0;
        public string DebtRating { get; set; }

        public int NbIssues { get; set; } = 0;
        public int NbMethods { get; set; } = 0;
        public int NbFields { get; set; } = 0;
        public int NbTypes { get; set; } = 0;

        public string TechnicalDebt { get; set; }

        public string SourceFolder
        {
            get => m_SourceFolder; set => m_SourceFolder = value;
        }

        public IPlatformProxy PlatformProxy
        {
            get => m_PlatformProxy; set => m_PlatformProxy = value;
        }

        public IPlatformProxy CppPlatformProxy
        {
            get => m_CppPlatformProxy; set => m_CppPlatformProxy = value;
        }

        public IPlatformProxy JavaPlatformProxy
        {
            get => m_JavaPlatformProxy; set => m_JavaPlatformProxy = value;
        }

        public bool IsCProject
        {
            get => m_IsCProject; set => m_IsCProject = value;
        }

        public bool IsPhysical
        {
            get => m_IsPhysical; set => m_IsPhysical = value;
        }

        public bool IsComparing
        {
            get => m_IsComparing; set => m_IsComparing = value;
        }

        public void InitializeApplicationData()
        {

        }

        public double GetMetricValue(string metric)
        {
            return 0;
        }

        public IXQueryGroup AddRulesGroup(string groupName,string parentGroup)
        {
            return null;
        }

        public void SaveProjectSettings()
        {

        }

        public void FillRules(IXQueryGroup group,bool clone = false)
        {

        }
        public void FillQueries(IXQueryGroup group, bool clone = false)
        {

        }
        public IXRule AddRuleToGroup(string category,string title, string description,string Id)
        {
            return null;
        }

        /// <summary>
        /// Only "python" maps to "#"; every other value, including null or an unlisted language,
        /// falls back to "//".
        /// </summary>
        private string GetCommentDelimitter(string language)
        {
            if (language == "dotnet" || language == "cpp" || language == "c" || language == "java" || language == "php")
                return "//";
            else if (language == "python")
                return "#";
            else
                return "//";
        }

        /// <summary>
        /// Returns the latest analysis dated strictly before targetDate, after dropping entries
        /// whose date does not parse. Example: with analyses on days 1, 4 and 9, a target of day 6
        /// returns day 4 and a target of day 4 returns day 1. A target before day 1, an empty list
        /// or an unparseable target gives null.
        /// </summary>
        public CCAnalysis GetPreviousAnalysis(List<CCAnalysis> analyses, string targetDate)
        {
            DateTime targetDateTime;

            // Parse the target date
            if (!DateTime.TryParse(targetDate, out targetDateTime))
            {
                // Handle invalid target date input
                return null;
            }

            // Filter and sort analyses by date
            var filteredSortedAnalyses = analyses
                .Where(a =>
                {
                    DateTime analysisDate;
                    return DateTime.TryParse(a.AnalysisDate, out analysisDate);
                })
                .Select(a => new { Analysis = a, Date = DateTime.Parse(a.AnalysisDate) })
                .OrderBy(a => a.Date)
                .ToList();

            // Find the last analysis before the target date
            return filteredSortedAnalyses
                .Where(a => a.Date < targetDateTime)
                .Select(a => a.Analysis)
                .LastOrDefault();
        }

        public string GetAnalysisPath(CCAnalysis analysis)
        {
            return "";
        }

        /// <summary>
        /// Returns the live list rather than a copy, so a caller that changes it changes this
        /// object's analyses.
        /// </summary>
        public List<CCAnalysis> GetAllAnalysis()
        {
            return m_AllAnalysis;
        }

        /// <summary>
        /// Scans every file in SourceFiles for lines holding "lorvora-falsepositive:" and records
        /// one entry per marked block in FalsePositives as "fileId:message:startLine:endLine".
        /// Lines are counted from 1. Entries are appended, so calling this twice without Recycle
        /// adds duplicates.
        /// </summary>
        public void CheckFalsePositives()
        {
            // Each file is read line by line with its own block state, so a block still open at
            // the end of one file never carries into the next.
            foreach (uint file in SourceFiles.Keys)
            {

                string filePath = SourceFiles[file];
                int line = 1;
                int startLine = 0;
                int endLine = 0;
                bool comment = false;
                string msg = "";

                // A block still open when the file ends adds no entry, because entries are only
                // added on the line that closes a block.
                foreach (string theline in System.IO.File.ReadLines(filePath))
                {
                    if (theline.Contains("lorvora-falsepositive:"))
                    {
                        // msg takes everything after the first colon in the line; for example "//
                        // lorvora-falsepositive: unused" gives " unused", leading space included.
                        msg = theline.Substring(theline.IndexOf(":") + 1);
                        startLine = line;
                        comment = true;
                    }

                    // While a block is open, blank lines and lines starting with the comment
                    // delimiter extend it, and endLine follows the current line.
                    if (comment && (theline == "" || theline.Trim().StartsWith(GetCommentDelimitter(Language))))
                    {
                        endLine = line;
                    }
                    else if (comment == true)
                    {
                        endLine++;
                        FalsePositives.Add(file.ToString() + ":" + msg + ":" + startLine.ToString() + ":" + endLine.ToString());
                        comment = false;
                    }

                    line++;
                }
            }
        }
    }


}
