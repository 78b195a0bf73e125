/*
 * Holds the classes that map a project's settings XML to and from objects through XmlSerializer,
 * plus helpers that load, save and extend that document. SettingsManager deserializes into
 * ConfigSettings, the root type, and then hands the result to
 * QueryGroupProcessor.AnalyzeAndFlagRules before returning it. It writes the document back either
 * to a file or, in the browser, as a UTF-8 string passed to the platform proxy. ConfigSettings
 * also carries unserialized lookup tables (AllQueries, AllGates, AllGroups) and three events.
 * UpdateQueryResult fills in a rule's result and then pushes its status up the parent group chain,
 * raising an event at each group it visits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

using GalveNo.API.AI.Model;
using GalveNo.API.Graph;
using GalveNo.API.Issue;
using GalveNo.API.Treemap;
using GalveNo.CodeModel;

namespace GalveNo.GUI.Settings;

/// <summary>
/// Comparison options kept as string XML attributes; any parsing into numbers or modes happens in
/// the code that reads them.
/// </summary>
public class BuildComparisonSetting
{
   [XmlAttribute]
   public string? BuildFileToCompareWith { get; set; }

   [XmlAttribute]
   public string? BuildMode { get; set; }

   [XmlAttribute]
   public string? NDaysAgo { get; set; }

   [XmlAttribute]
   public string? ProjectFileToCompareWith { get; set; }

   [XmlAttribute]
   public string? ProjectMode { get; set; }

}

/// <summary>
/// Adds no members, so it keeps the same attributes but is written under its own element name on
/// ConfigSettings.
/// </summary>
public class BaselineInUISetting : BuildComparisonSetting
{
}

public class CoverageFiles
{
   /// <summary>
   /// Each path is a repeated CoverageFile element placed directly under this element, with no
   /// wrapping list element.
   /// </summary>
   [XmlElement("CoverageFile")]
   public List<string>? CoverageFile { get; set; }

   [XmlAttribute]
   public string? CoverageDir { get; set; }

   [XmlAttribute]
   public string? UncoverableAttribute { get; set; }
}

public class CustomBoards
{
   /// <summary>
   /// Boards are written as repeated Board elements with no wrapper, whereas Board.Widgets below
   /// uses a Widgets wrapper.
   /// </summary>
   [XmlElement("Board")]
   public List<Board> Boards { get; set; } = new();
}

public class Graphs
{
   /// <summary>
   /// The explicit element name is what gets read and written, so saved files must use exactly this
   /// spelling.
   /// </summary>
   [XmlElement("SavedGraphSate")]
   public List<SavedGraphState> SavedGraphs { get; set; } = new();
}

public class Board
{
   [XmlAttribute]
   public string? Name { get; set; }

   /// <summary>
   /// Widgets are serialized inside a Widgets element, one Widget element per entry.
   /// </summary>
   [XmlArray("Widgets")]
   [XmlArrayItem("Widget")]
   public List<WidgetConfig> Widgets { get; set; } = new();

}

public class UMLFiles
{
   [XmlAttribute]
   public string? UMLSections { get; set; }
}

public class Plugins
{
   [XmlAttribute]
   public string? Vera { get; set; }
   [XmlAttribute]
   public string? CLangArgs { get; set; }
   [XmlAttribute]
   public string? Modernize { get; set; }
   [XmlAttribute]
   public string? CheckStyle { get; set; }
   [XmlAttribute]
   public string? FindBugs { get; set; }
   /// <summary>
   /// Each plugin is a repeated Plugin element; the named string attributes above sit on the
   /// Plugins element itself.
   /// </summary>
   [XmlElement("Plugin")]
   public List<string>? Plugin { get; set; }
   /// <summary>
   /// Has no XmlAttribute, so it is serialized as a child element; LoadedPlugins declares no
   /// members, so that element carries no data.
   /// </summary>
   public LoadedPlugins? LoadedPlugins { get; set; }
}

public class LoadedPlugins
{
}


public class ProjectParserSettings
{
   [XmlAttribute]
   public string? ParserKind { get; set; }
   [XmlAttribute]
   public string? ParseIncludes { get; set; }
   [XmlAttribute]
   public string? ParserNbErrors { get; set; }
   [XmlAttribute]
   public string? ParserNbCores { get; set; }
   [XmlAttribute]
   public string? ParserTimeOut { get; set; }
   [XmlAttribute]
   public string? QmakeFilePath { get; set; }
   [XmlAttribute]
   public string? ReneseasPath { get; set; }
   [XmlAttribute]
   public string? TIPath { get; set; }
   [XmlAttribute]
   public string? ArmPath { get; set; }
   /// <summary>
   /// XmlSerializer keeps the constructor value when the attribute is absent, so files that lack it
   /// get 100.
   /// </summary>
   [XmlAttribute]
   public int RowsPerPage { get; set; } = 100;
   /// <summary>
   /// Defaults to 30 when the attribute is absent; this file does not state the unit.
   /// </summary>
   [XmlAttribute]
   public int CodeQueryTimeout { get; set; } = 30;
}

public class TrendMetrics
{
   [XmlAttribute]
   public string? CustomDir { get; set; }

   [XmlAttribute]
   public string? UseCustomDir { get; set; }

   [XmlAttribute]
   public string? UseCustomLog { get; set; }

   [XmlAttribute]
   public string? LogLabel { get; set; }
   [XmlAttribute]
   public string? LogRecurrence { get; set; }

   [XmlElement("Chart")]
   public List<Chart>? Charts { get; set; }
}

public class Chart
{
   /// <summary>
   /// Used when the attribute is missing; the meaning of the value is decided outside this file.
   /// </summary>
   [XmlAttribute]
   public string ChartKind { get; set; } = "1";


   [XmlAttribute]
   public string? Name { get; set; }

   [XmlAttribute]
   public string? ShowInReport { get; set; }

   [XmlElement("Serie")]
   public List<Serie>? Series { get; set; }
}

public class Serie
{
   [XmlAttribute]
   public string? MetricName { get; set; }
   [XmlAttribute]
   public string? MetricUnit { get; set; }
   [XmlAttribute]
   public string? ChartType { get; set; }
   [XmlAttribute]
   public string? Color { get; set; }
   [XmlAttribute]
   public string? ScaleExp { get; set; }
}

public class ProjectDebtSettings
{
   [XmlAttribute]
   public string? DebtSettingsStorage { get; set; }

   [XmlAttribute]
   public string? SettingsFilePath { get; set; }

   /// <summary>
   /// Nested as its own element, so debt values can sit inline in the project file next to the
   /// storage and path attributes.
   /// </summary>
   public DebtSettings? DebtSettings { get; set; }
}

public class WidgetConfig
{
   [XmlAttribute]
   public string? Title { get; set; }
   [XmlAttribute]
   public double XPosition { get; set; }
   [XmlAttribute]
   public double YPosition { get; set; }
   [XmlAttribute]
   public double Width { get; set; }
   [XmlAttribute]
   public double Height { get; set; }
   /// <summary>
   /// Default header colour for widgets whose saved XML lacks the attribute.
   /// </summary>
   [XmlAttribute]
   public string HeaderColor { get; set; } = "#72A0C1";
   [XmlAttribute]
   public string? SpecificConfig { get; set; }
   /// <summary>
   /// An enum attribute, so XmlSerializer writes the member name, and reading fails on a name that
   /// the enum does not define.
   /// </summary>
   [XmlAttribute]
   public WidgetKind Kind { get; set; }
   /// <summary>
   /// Private and ignored by the serializer, so it never reaches the XML.
   /// </summary>
   [XmlIgnore]
   int CodeElementId { get; set; }
}

public class SavedGraphState
{
   [XmlAttribute]
   public string? Name { get; set; }
   [XmlAttribute]
   public GraphKind Kind { get; set; }
   [XmlAttribute]
   public GraphDep GraphDep { get; set; }
   [XmlAttribute]
   public string? Nodes { get; set; }
   [XmlAttribute]
   public string? AddedNodeDependencies { get; set; }
   [XmlAttribute]
   public string? AppendedNodes { get; set; }
}

public class DebtSettings
{
   /// <summary>
   /// Every debt value is a string element rather than an attribute, so nothing is validated when
   /// the file is read.
   /// </summary>
   [XmlElement]
   public string? DebtFactor { get; set; }
   [XmlElement]
   public string? AnnualInterestFactor { get; set; }
   [XmlElement]
   public string? DebtDefault { get; set; }
   [XmlElement]
   public string? AnnualInterestDefault { get; set; }
   [XmlElement]
   public string? DebtStringFormat { get; set; }
   [XmlElement]
   public string? Currency { get; set; }
   [XmlElement]
   public string? CurrencyLocation { get; set; }
   [XmlElement]
   public string? EstimatedNumberOfManDayToDevelop1000LogicalLinesOfCode { get; set; }
   [XmlElement]
   public string? MoneyPerManHour { get; set; }
   [XmlElement]
   public string? NumberOfWorkDayPerYear { get; set; }
   [XmlElement]
   public string? NumberOfWorkHourPerDay { get; set; }

   [XmlElement]
   public string? A2B_RatingThreshold { get; set; }
   [XmlElement]
   public string? B2C_RatingThreshold { get; set; }
   [XmlElement]
   public string? C2D_RatingThreshold { get; set; }
   [XmlElement]
   public string? D2E_RatingThreshold { get; set; }

   // Severity Thresholds
   [XmlElement]
   public string? Info2Minor_SeverityThreshold { get; set; }
   [XmlElement]
   public string? Minor2Major_SeverityThreshold { get; set; }
   [XmlElement]
   public string? Major2Critical_SeverityThreshold { get; set; }
   [XmlElement]
   public string? Critical2Blocker_SeverityThreshold { get; set; }



}


public static class SettingsManager
{
   /// <summary>
   /// Unlike LoadSettings, this has no try/catch, so a missing file or malformed XML throws to the
   /// caller. The rule analysis runs on every successful load.
   /// </summary>
   public static ConfigSettings? Load(string path)
   {
      var serializer = new XmlSerializer(typeof(ConfigSettings));
      using var fs = File.OpenRead(path);
      // The cast takes the place of a null check; a document whose root element does not match
      // makes Deserialize throw.
      var settings = (ConfigSettings)serializer.Deserialize(fs);
      QueryGroupProcessor queryGroupProcessor = new QueryGroupProcessor(settings);
      queryGroupProcessor.AnalyzeAndFlagRules(settings);
      return settings;
   }


   /// <summary>
   /// Parses XML held in memory rather than a path. Any exception, from parsing or from the rule
   /// analysis, is written to the console and turned into a null return.
   /// </summary>
   public static ConfigSettings? LoadSettings(string settings)
   {
      try
      {
         var serializer = new XmlSerializer(typeof(ConfigSettings));
         using var reader = new StringReader(settings);
         var configSettings = (ConfigSettings)serializer.Deserialize(reader);

         QueryGroupProcessor queryGroupProcessor = new QueryGroupProcessor(configSettings);
         queryGroupProcessor.AnalyzeAndFlagRules(configSettings);
         return configSettings;
      }
      catch (Exception ex)
      {
         Console.WriteLine(ex.Message);
         return null;
      }

   }
   /// <summary>
   /// A null model or blank path returns quietly with nothing written.
   /// </summary>
   public static void Save(string path, ConfigSettings model)
   {
      if (model == null || string.IsNullOrWhiteSpace(path))
         return;

      // In the browser there is no local file to write, so the XML is built as a string and handed
      // to the platform proxy under the same path. Errors are logged and swallowed.
      if (CCApplication.IsBrowser)
      {
         try
         {
            var serializer = new XmlSerializer(typeof(ConfigSettings));
            // A plain StringWriter reports UTF-16, and XmlSerializer writes that encoding into the
            // XML declaration; this writer makes the declaration say UTF-8.
            using var sw = new Utf8StringWriter();
            serializer.Serialize(sw, model);
            string xmlContent = sw.ToString();

            CCApplication.GetInstance().PlatformProxy.SaveProject(path,xmlContent);

         }
         catch (Exception ex)
         {
            Console.Error.WriteLine("[Save Error] Failed to generate XML string for Browser environment: " + ex.Message);
         }
         return;
      }


      var ser = new XmlSerializer(typeof(ConfigSettings));
      // Creates or overwrites the file at path. Serialization errors here are not caught.
      using var writer = new StreamWriter(path);
      ser.Serialize(writer, model);

   }


   /// <summary>
   /// Exists only to override the encoding reported to XmlSerializer; the text itself still lives
   /// in a .NET string.
   /// </summary>
   public class Utf8StringWriter : StringWriter
   {
      public override System.Text.Encoding Encoding => System.Text.Encoding.UTF8;
   }


   /// <summary>
   /// Reads an embedded rule set and nests it under a top-level Coding Standards group, then saves
   /// the whole config to path. The resource depends on whether the running application reports a C
   /// project.
   /// </summary>
   public static void InsertMisraGroupIntoConfig(string path, ConfigSettings config)
   {
      string resourceName = "GalveNo.GUI.Assets.MisraCpp2023.xml";
      if (CCApplication.GetInstance().IsCProject)
         resourceName = "GalveNo.GUI.Assets.MisraC.xml";
      
      using (Stream? stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
      {
         // A missing resource, or XML that yields no group, returns before anything is saved.
         if (stream == null) return;

         using (StreamReader reader = new StreamReader(stream))
         {
            string xmlContent = reader.ReadToEnd();
            var misraGroup = LoadMisraGroupFromXml(xmlContent);
            if (misraGroup == null) return;

            // A config without a Queries element gets an empty one, so the group lookup below has
            // a list to search.
            if (config.Queries == null)
               config.Queries = new Queries { Groups = new List<QueryGroup>() };

            // The name match is exact and case-sensitive, so only a group named exactly Coding
            // Standards is reused.
            var coregroup = config.Queries.Groups.FirstOrDefault(g => g.Name == "Coding Standards");
            if (coregroup == null)
            {
               // A newly created parent is active but kept out of the report. It is added to
               // Queries.Groups only, not to AllGroups.
               coregroup = new QueryGroup
               {
                  Name = "Coding Standards",
                  Active = "True",
                  ShownInReport = "False",
                  Groups = new List<QueryGroup>(),
                  Queries = new List<Query>()
               };
               config.Queries.Groups.Add(coregroup);
            }

            // Matching on the group name makes repeat calls idempotent: a second call finds the
            // existing group and adds nothing, but still saves.
            bool alreadyExists = coregroup.Groups.Any(g => g.Name == misraGroup.Name);
            if (!alreadyExists)
               coregroup.Groups.Add(misraGroup);

            SettingsManager.Save(path, config);
         }
      }
   }


   // Deserialize XML into QueryGroup
   private static QueryGroup? LoadMisraGroupFromXml(string xmlContent)
   {
      // Blank content gives null, which the caller treats as nothing to insert.
      if (string.IsNullOrWhiteSpace(xmlContent)) return null;

      var serializer = new XmlSerializer(typeof(MisraRoot));
      using (var reader = new StringReader(xmlContent))
      {
         var root = (MisraRoot)serializer.Deserialize(reader);

         // Copies the root's fields into a QueryGroup. Missing child lists become empty lists, so
         // callers can enumerate Groups and Queries without null checks.
         return new QueryGroup
         {
            Name = root.Name,
            Active = root.Active,
            ShownInReport = root.ShownInReport,
            Groups = root.Groups ?? new List<QueryGroup>(),
            Queries = root.Queries ?? new List<Query>()
         };
      }
   }
}


public class GroupModifiedEventArgs : EventArgs
{
   public QueryGroup? QueryGroup { get; }

   /// <summary>
   /// The property is nullable, but the constructor takes a non-null group; UpdateStatusParents
   /// passes each group it walks through.
   /// </summary>
   public GroupModifiedEventArgs(QueryGroup query)
   {
      QueryGroup = query;
   }
}

public class ConfigModifiedEventArgs : EventArgs
{
   public Query? Query { get; }

   public ConfigModifiedEventArgs(Query query)
   {
      Query = query;
   }
}

[XmlRoot("NDepend")]
public class ConfigSettings
{

   /// <summary>
   /// Events are not serialized by XmlSerializer, so subscribers never appear in the saved XML.
   /// </summary>
   public event EventHandler ScopesChanged;
   public event EventHandler<ConfigModifiedEventArgs> QueryResultChanged;
   public event EventHandler<GroupModifiedEventArgs> QueryGroupChanged;

   /// <summary>
   /// XmlSerializer cannot serialize Dictionary, so these index tables must stay XmlIgnore. They
   /// are runtime lookups keyed by query, gate or group name.
   /// </summary>
   [XmlIgnore]
   public Dictionary<string, Query> AllQueries = new();
   [XmlIgnore]
   public Dictionary<string, Query> AllGates = new();
   [XmlIgnore]
   public Dictionary<string, QueryGroup> AllGroups = new();


   /// <summary>
   /// Returns null for an unknown name rather than throwing, as do GetGateByName and
   /// GetGroupByName.
   /// </summary>
   public Query? GetQueryByName(string name)
   {
      if (AllQueries.ContainsKey(name))
         return AllQueries[name];
      return null;
   }

   public Query? GetGateByName(string name)
   {
      if (AllGates.ContainsKey(name))
         return AllGates[name];
      return null;
   }
   /// <summary>
   /// Case-insensitive comparison through ToLower; the first scope in list order wins if two names
   /// differ only by case.
   /// </summary>
   public Scope? GetScopeByName(string name)
   {
      foreach (Scope scope in Scopes)
      {
         if (scope.Name.ToLower() == name.ToLower())
            return scope;
      }
      return null;
   }
   /// <summary>
   /// Returns null when the CustomBoards element was absent. Matching is case-insensitive and the
   /// first match wins.
   /// </summary>
   public Board? GetBoardByName(string name)
   {
      if (CustomBoards == null)
         return null;


      foreach (Board board in CustomBoards.Boards)
      {
         if (board.Name.ToLower() == name.ToLower())
            return board;
      }

      return null;
   }

   public SavedGraphState? GetGraphByName(string name)
   {
      if (Graphs == null)
         return null;


      foreach (SavedGraphState graph in Graphs.SavedGraphs)
      {
         if (graph.Name.ToLower() == name.ToLower())
            return graph;
      }

      return null;
   }

   public void DeactivateAllGroups()
   {
      foreach (QueryGroup queryGroup in Queries.Groups)
      {
         // HACK: Sonar needs at least one group activated before its execution
         if (!queryGroup.Name.Contains("Sonar"))
            queryGroup.Active = "False";
      }
   }

   /// <summary>
   /// Groups the names of TrendMetric queries by their parent group's name. For example, trend
   /// queries A and B under group G, plus a rule C, give {"G": ["A", "B"]}.
   /// </summary>
   public Dictionary<string, List<string>> GetMetrics()
   {
      Dictionary<string, List<string>> metricDict = new Dictionary<string, List<string>>();

      foreach (KeyValuePair<string, Query> entry in AllQueries)
      {
         if (entry.Value.QueryType == QueryType.TrendMetric)
         {
            if (!metricDict.ContainsKey(entry.Value.Parent.Name))
               metricDict[entry.Value.Parent.Name] = new List<string>();
            metricDict[entry.Value.Parent.Name].Add(entry.Key);
         }
      }

      return metricDict;
   }

   /// <summary>
   /// Filters AllGates down to entries typed as QualityGate and returns their keys in dictionary
   /// enumeration order.
   /// </summary>
   public List<string> GetGates()
   {
      List<string> gateDict = new List<string>();

      foreach (KeyValuePair<string, Query> entry in AllGates)
      {
         if (entry.Value.QueryType == QueryType.QualityGate)
            gateDict.Add(entry.Key);
      }
      return gateDict;
   }

   /// <summary>
   /// TrendMetrics has no default instance, so this requires the TrendMetrics element to have been
   /// present in the loaded XML.
   /// </summary>
   public List<Chart>? GetCharts()
   {
      return TrendMetrics.Charts;
   }

   /// <summary>
   /// Linear scan over the city pins; the first pin with the matching CodeElementId is returned.
   /// </summary>
   public PinData? GetPinData(int id)
   {
      foreach (PinData myPinData in CityData.PinDatas)
      {
         if (myPinData.CodeElementId == id)
            return myPinData;
      }

      return null;
   }

   /// <summary>
   /// Exact, case-sensitive name match, unlike the scope, board and graph lookups above.
   /// </summary>
   public Chart? GetChart(string name)
   {
      foreach (Chart myChart in TrendMetrics.Charts)
      {
         if (myChart.Name == name)
            return myChart;
      }

      return null;
   }

   /// <summary>
   /// Registers the group only in AllGroups, replacing any existing entry with the same name. It is
   /// not attached to Queries, so it is not saved unless the caller adds it there.
   /// </summary>
   public QueryGroup AddNewGroup(string groupName)
   {
      var queryGroup = new QueryGroup();
      queryGroup.Name = groupName;
      queryGroup.Active = "True";
      queryGroup.Queries = new List<Query>();
      AllGroups[groupName] = queryGroup;
      return queryGroup;
   }

   public QueryGroup GetGroupByName(string name)
   {
      if (AllGroups.ContainsKey(name))
         return AllGroups[name];

      return null;
   }

   [XmlIgnore]
   public List<QueryGroup> RuleFilesGroups { get; set; } = new List<QueryGroup>();


   /// <summary>
   /// Walks from the given group up the Parent chain to the root. Crashed and Critical always
   /// overwrite a group's status. Warning does not replace Critical. Success replaces neither
   /// Critical nor Warning. For example, a Success result under a Warning group leaves that group
   /// at Warning, and a Warning under a Critical group leaves it Critical.
   /// </summary>
   void UpdateStatusParents(QueryGroup queryGroup, QueryStatus status)
   {
      QueryGroup currentQG = queryGroup;
      while (currentQG != null)
      {
         if (status == QueryStatus.Crashed)
         {
            currentQG.Status = status;
         }
         else if (status == QueryStatus.Critical)
         {
            currentQG.Status = status;
         }
         else if (status == QueryStatus.Warning && currentQG.Status != QueryStatus.Critical)
         {
            currentQG.Status = status;
         }
         else if (status == QueryStatus.Success &&
             currentQG.Status != QueryStatus.Critical && currentQG.Status != QueryStatus.Warning)
         {
            currentQG.Status = status;
         }

         // Raised for every group visited, even when its status did not change, so listeners can
         // refresh the whole chain.
         QueryGroupChanged?.Invoke(this, new GroupModifiedEventArgs(currentQG));
         currentQG = currentQG.Parent;
      }
   }

   /// <summary>
   /// Retry statuses look the name up among the gates and all other statuses among the queries. An
   /// unknown name changes nothing and raises no event.
   /// </summary>
   public void UpdateQueryResult(string name, uint nbOccurences, QueryStatus status)
   {
      Query temp = null;

      if (status == QueryStatus.Retry_in_progress
         || status == QueryStatus.Retry_Failure
         || status == QueryStatus.Retry_Success)
      {
         if (AllGates.ContainsKey(name))
            temp = AllGates[name];
      }
      else
      {
         if (AllQueries.ContainsKey(name))
         {
            temp = AllQueries[name];
         }
      }

      if (temp != null)
      {
         // Casting to int makes counts above int.MaxValue negative in the default unchecked
         // context.
         temp.NbOccurences = (int)nbOccurences;
         temp.IsResultReady = true;
         temp.Status = status;
         // A Warning on a rule flagged with the string "True" as critical is promoted to Critical,
         // and so is its direct parent. For example, a Warning result for such a rule stores
         // Critical on both.
         if (status == QueryStatus.Warning && temp.IsCriticalRule == "True")
         {
            temp.Status = QueryStatus.Critical;

            temp.Parent.Status = QueryStatus.Critical;
         }

         // The parents are raised to the rule's own status, so a critical rule's groups all
         // become Critical.
         UpdateStatusParents(temp.Parent, temp.Status);
         QueryResultChanged?.Invoke(this, new ConfigModifiedEventArgs(temp));
      }
   }



   /// <summary>
   /// Goes through this method rather than Scopes.Add directly, so ScopesChanged subscribers are
   /// notified.
   /// </summary>
   public void AddScope(Scope scope)
   {
      Scopes.Add(scope);
      ScopesChanged?.Invoke(this, EventArgs.Empty);
   }


   /// <summary>
   /// Written as a PinnedIssues element with one Issue element per string.
   /// </summary>
   [XmlArray("PinnedIssues")]
   [XmlArrayItem("Issue")]
   public List<string> PinnedIssues { get; set; } = new List<string>();

   [XmlArray("Scopes")]
   [XmlArrayItem("Scope")]
   public List<Scope> Scopes { get; set; } = new();



   [XmlAttribute]
   public string? IsCProject { get; set; }
   [XmlAttribute]
   public string? IsPhysical { get; set; }


   [XmlAttribute("AppName")]
   public string? AppName { get; set; }
   [XmlAttribute("Platform")]
   public string? Platform { get; set; }

   [XmlAttribute]
   public string? FileWrittenByProductVersion { get; set; }


   [XmlElement]
   public OutputDir? OutputDir { get; set; }

   [XmlElement]
   public Projects? Projects { get; set; }

   [XmlElement]
   public FrameworkProjects? FrameworkProjects { get; set; }

   [XmlElement]
   public Dirs Dirs { get; set; }

   [XmlElement]
   public Excludes Excludes { get; set; }

   [XmlElement]
   public ZipSourceFiles? ZipSourceFiles { get; set; }

   [XmlElement]
   public CppStandard? CppStandard { get; set; }
   [XmlElement]
   public Report? Report { get; set; }

   [XmlElement]
   public BuildComparisonSetting? BuildComparisonSetting { get; set; }

   [XmlElement]
   public BaselineInUISetting? BaselineInUISetting { get; set; }

   [XmlElement]
   public CoverageFiles? CoverageFiles { get; set; }

   [XmlElement]
   public UMLFiles? UMLFiles { get; set; }

   [XmlElement]
   public CustomBoards? CustomBoards { get; set; }

   [XmlElement]
   public Plugins? Plugins { get; set; }


   /// <summary>
   /// Starts with an empty instance, so a file without a SonarQube element still yields non-null
   /// settings. The same holds for the other members initialised below, while members without an
   /// initialiser stay null when their element is missing.
   /// </summary>
   [XmlElement]
   public SonarQubeSettings? SonarQube { get; set; } = new SonarQubeSettings();

   [XmlElement]
   public TrendMetrics TrendMetrics { get; set; }

   [XmlElement]
   public ProjectDebtSettings? ProjectDebtSettings { get; set; }

   [XmlElement]
   public RatingThresholds? RatingThresholds { get; set; }

   /// <summary>
   /// No default instance, so this is null unless the element appears in the XML; the same
   /// thresholds also exist inside DebtSettings.
   /// </summary>
   [XmlElement]
   public SeverityThresholds SeverityThresholds { get; set; }

   [XmlElement]
   public HistoricAnalysisResult? HistoricAnalysisResult { get; set; }

   [XmlElement]
   public PathVariables? PathVariables { get; set; }

   [XmlElement]
   public SourceFileRebasing? SourceFileRebasing { get; set; }

   // CQLINQ RULES
   [XmlElement]
   public Queries? Queries { get; set; }

   // RULES_FILE
   [XmlElement]
   public ProjectRules? ProjectRules { get; set; }

   /// <summary>
   /// An element present in the file replaces the default instance instead of merging into it.
   /// </summary>
   [XmlElement]
   public RuleFiles? RuleFiles { get; set; } = new();

   [XmlElement]
   public Graphs Graphs { get; set; } = new();

   [XmlElement]
   public ProjectParserSettings ProjectParserSettings { get; set; } = new();

   [XmlElement]
   public PromptContextConfig PromptContextConfig { get; set; } = new();

   [XmlElement]
   public AiPromptConfig AIPromptConfig { get; set; } = new();

   [XmlElement]
   public CityData CityData { get; set; } = new CityData();

}

public class Scope
{
   /// <summary>
   /// The name is a child element while Kind is an attribute. Scopes whose XML lacks Kind get
   /// WorkingSet.
   /// </summary>
   [XmlElement("Name")]
   public string? Name { get; set; }

   [XmlAttribute("Kind")]
   public ScopeKind Kind { get; set; } = ScopeKind.WorkingSet;

   [XmlArray("Elements")]
   [XmlArrayItem("Element")]
   public List<string> Elements { get; set; } = new List<string>();
}


public class RatingThresholds
{
   [XmlElement]
   public string? A2B_RatingThreshold { get; set; }
   [XmlElement]
   public string? B2C_RatingThreshold { get; set; }
   [XmlElement]
   public string? C2D_RatingThreshold { get; set; }
   [XmlElement]
   public string? D2E_RatingThreshold { get; set; }


}
/// <summary>
/// ActivateSonarQubeExecution and OnlyUseSonarQubeData are bool elements, so a value other than
/// true or false makes deserialization fail; absent elements read as false.
/// </summary>
public class SonarQubeSettings
{

   [XmlElement]
   public string? SonarQubeServer { get; set; }
   [XmlElement]
   public string? ScannerPath { get; set; }
   [XmlElement]
   public string? ScannerArgs { get; set; }
   [XmlElement]
   public string? Token { get; set; }
   [XmlElement]
   public string? ProjectPropertiesPath { get; set; }
   [XmlElement]
   public bool ActivateSonarQubeExecution { get; set; }
   [XmlElement]
   public bool OnlyUseSonarQubeData { get; set; }

}

public class SeverityThresholds
{
   [XmlElement]
   public string? Info2Minor_SeverityThreshold { get; set; }
   [XmlElement]
   public string? Minor2Major_SeverityThreshold { get; set; }
   [XmlElement]
   public string? Major2Critical_SeverityThreshold { get; set; }
   [XmlElement]
   public string? Critical2Blocker_SeverityThreshold { get; set; }

}
