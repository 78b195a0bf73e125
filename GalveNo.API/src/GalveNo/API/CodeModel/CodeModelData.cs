using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using GalveNo.API.Query;
using GalveNo.API.Resources;

namespace GalveNo.API.CodeModel
{
    /// <summary>
    /// An analysis result that a new analysis can be compared with.
    /// </summary>
    public class BaselineInfo
    {
        public string Caption { get; set; }
        public string FullPath { get; set; }
    }

    /// <summary>
    /// Where and how the SonarQube scanner runs after an analysis.
    /// </summary>
    public class SonarQubeConfig
    {
        public bool ActivateSonarQubeExecution { get; set; }
        public bool OnlyUseSonarQubeData { get; set; }
        public string? ProjectPropertiesPath { get; set; }
        public string? ScannerArgs { get; set; }
        public string? ScannerPath { get; set; }
        public string? SonarQubeServer { get; set; }
        public string Token { get; set; }
    }

    /// <summary>
    /// Everything a code element uses and is used by: the direct lists, the distance of every
    /// element reached (0 for the element itself), the cycles, and the parents of the elements
    /// listed, keyed by id.
    /// </summary>
    public class NodeDependenciesResult
    {
        public List<NodeBaseProxy> DirectUsed { get; set; } = new List<NodeBaseProxy>();
        public List<NodeBaseProxy> DirectUsingMe { get; set; } = new List<NodeBaseProxy>();
        public List<NodeBaseProxy> DirectCycles { get; set; } = new List<NodeBaseProxy>();
        public List<NodeBaseProxy> IndirectCycles { get; set; } = new List<NodeBaseProxy>();
        public Dictionary<int, NodeBaseProxy> Parents { get; set; } = new Dictionary<int, NodeBaseProxy>();
        [JsonConverter(typeof(NodeDistancesConverter))]
        public Dictionary<NodeBaseProxy, int> UsedDistances { get; set; } = new Dictionary<NodeBaseProxy, int>();
        [JsonConverter(typeof(NodeDistancesConverter))]
        public Dictionary<NodeBaseProxy, int> UsingMeDistances { get; set; } = new Dictionary<NodeBaseProxy, int>();
        public CCQueryResult TransitiveUsedNodesQueryResult { get; set; }
        public CCQueryResult TransitiveUsersNodesQueryResult { get; set; }
        public CCQueryResult DirectUsedNodes { get; set; }
        public CCQueryResult DirectUsersNodes { get; set; }
    }

    /// <summary>
    /// JSON object keys can only be text, so a distance map travels as an array of
    /// {"Node": ..., "Distance": n} pairs.
    /// </summary>
    public sealed class NodeDistancesConverter : JsonConverter<Dictionary<NodeBaseProxy, int>>
    {
        public override Dictionary<NodeBaseProxy, int> Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var distances = new Dictionary<NodeBaseProxy, int>();
            if (reader.TokenType == JsonTokenType.Null)
                return distances;
            while (reader.Read() && reader.TokenType == JsonTokenType.StartObject)
            {
                NodeBaseProxy node = null;
                int distance = 0;
                while (reader.Read() && reader.TokenType == JsonTokenType.PropertyName)
                {
                    string name = reader.GetString();
                    reader.Read();
                    if (name == "Node")
                        node = JsonSerializer.Deserialize(ref reader, AppJsonContext.Default.NodeBaseProxy);
                    else if (name == "Distance")
                        distance = reader.GetInt32();
                    else
                        reader.Skip();
                }
                if (node != null)
                    distances[node] = distance;
            }
            return distances;
        }

        public override void Write(Utf8JsonWriter writer, Dictionary<NodeBaseProxy, int> value, JsonSerializerOptions options)
        {
            writer.WriteStartArray();
            foreach (var kv in value)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("Node");
                JsonSerializer.Serialize(writer, kv.Key, AppJsonContext.Default.NodeBaseProxy);
                writer.WriteNumber("Distance", kv.Value);
                writer.WriteEndObject();
            }
            writer.WriteEndArray();
        }
    }

    /// <summary>
    /// The names of a code element that queries and menus put in their text.
    /// </summary>
    public class ExtendedNodeBase
    {
        public string FullName { get; set; }
        public string FullNameWithPrefix { get; set; }
        public string ProjectName { get; set; }
        public bool IsThirdParty { get; set; }
        public bool ChangedAndInBothBuilds { get; set; }
    }

    /// <summary>
    /// A level of the code tree: the parent nodes, and the children of each by parent id.
    /// </summary>
    public class CodeTreeData
    {
        public List<NodeBaseProxy> Parents { get; set; } = new List<NodeBaseProxy>();
        public Dictionary<int, List<NodeBaseProxy>> Childs { get; set; } = new Dictionary<int, List<NodeBaseProxy>>();
    }

    /// <summary>
    /// A source file to show, the line to go to, and the issues on its lines.
    /// </summary>
    public class SourceFileDTO
    {
        public string FilePath { get; set; }
        public string Content { get; set; }
        public int Line { get; set; }
        public List<SourceFileIssue> Issues { get; set; } = new List<SourceFileIssue>();

        /// <summary>
        /// The texts the issues name by id (SourceFileIssue.NameId).
        /// </summary>
        public ResourcesData Resources { get; set; } = new ResourcesData();
    }

    /// <summary>
    /// An issue on a line of a SourceFileDTO.
    /// </summary>
    public class SourceFileIssue
    {
        public int Line { get; set; }
        public bool WasAdded { get; set; }
        public int NameId { get; set; }
        public GalveNo.API.Issue.Severity Severity { get; set; }
    }
}
