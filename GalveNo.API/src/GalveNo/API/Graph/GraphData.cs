using System.Collections.Generic;
using GalveNo.API.CodeModel;
using GalveNo.API.Query;
using GalveNo.API.Resources;

namespace GalveNo.API.Graph
{
    /// <summary>
    /// A dependency graph to draw: its nodes and edges (pairs of node ids), the nodes it was
    /// asked for, added and appended, the element it centres on, and the colours, bitmaps and
    /// texts its nodes refer to by id.
    /// </summary>
    public class GraphData
    {
        public int GraphId { get; set; }
        public GraphKind GraphKind { get; set; }
        public GraphDep GraphDep { get; set; }
        public string Name { get; set; }
        public KindOfElement KindOfNode { get; set; }
        public string ParentProject { get; set; }
        public string ParentNamespace { get; set; }
        public string ParentType { get; set; }
        public List<BasicGraphNode> Nodes { get; set; } = new List<BasicGraphNode>();
        public List<KeyValuePair<int, int>> Edges { get; set; } = new List<KeyValuePair<int, int>>();
        public List<int> RequestedNodes { get; set; } = new List<int>();
        public HashSet<int> AddedNodes { get; set; } = new HashSet<int>();
        public List<int> AppendedNodes { get; set; } = new List<int>();
        public int ElementCenter { get; set; }
        public bool NewState { get; set; }
        public string Warning { get; set; }
        public ResourcesData ResourcesData { get; set; } = new ResourcesData();
    }

    /// <summary>
    /// A node of a graph: the element, what its box shows, and the ids of its colours, parent
    /// bitmap and parent name in the graph's ResourcesData.
    /// </summary>
    public class BasicGraphNode
    {
        public int CodeElementId { get; set; }
        public string Name { get; set; }
        public KindOfElement KindOfElement { get; set; }
        public bool IsRealNode { get; set; }
        public bool IsVisible { get; set; }
        public bool IsThirdParty { get; set; }
        public bool IsCohesive { get; set; }
        public bool IsMetricsVisible { get; set; }
        public bool IsDebtRatioVisible { get; set; }
        public bool IsDependenciesVisible { get; set; }
        public string LOC { get; set; }
        public string CC { get; set; }
        public float LCOM { get; set; }
        public string Debt { get; set; }
        public string DebtRatio { get; set; }
        public string Maintainability { get; set; }
        public int NbUsed { get; set; }
        public int NbUsingMe { get; set; }
        public string NbUsedNodes { get; set; }
        public int ColorId { get; set; }
        public int ParentColorId { get; set; }
        public int DebtRatioBackColorId { get; set; }
        public int DebtRatioForeColorId { get; set; }
        public int MaintainabilityColorId { get; set; }
        public int ParentBitmapId { get; set; }
        public int ParentNameResId { get; set; }
        public List<GraphNodeParent> Parents { get; set; } = new List<GraphNodeParent>();
    }

    /// <summary>
    /// An ancestor of a graph node: its id, and the id of its name in the graph's ResourcesData.
    /// </summary>
    public class GraphNodeParent
    {
        public int NodeId { get; set; }
        public int NameId { get; set; }
    }

    /// <summary>
    /// A graph to compute, as the screens send it.
    /// </summary>
    public class GraphRequestData
    {
    }

    /// <summary>
    /// The elements used by, and using, the elements of a graph, as query results.
    /// </summary>
    public class GraphDependenciesData
    {
        public CCQueryResult UsedNodes { get; set; }
        public CCQueryResult UsingmeNodes { get; set; }
    }

    /// <summary>
    /// Which dependencies of the selected elements a graph shows.
    /// </summary>
    public enum GraphDep
    {
        Used,
        UsingMe,
        UsedAndUsingMe,
        Both,
        Outgoing,
        DirectAll,
        AllCalls,
        Path,
        Shortest,
        KDependency,
        UsedAndUsersOfSelectedNodes,
        UsedByAppOfSelectedNode,
        UsersFromAppOfSelectedNode,
        MethodDepAndAncestorsProperties
    }

    /// <summary>
    /// How a graph was made. The screens and the data provider name the same kinds differently.
    /// </summary>
    public enum GraphKind
    {
        Standard = 0,
        GraphFromNodes = 1,
        GraphInsideElement = 2,
        Dependencies = 3,
        FromNodes = GraphFromNodes,
        DependencyGraph = GraphFromNodes,
        Diagram = GraphInsideElement,
        FromDependencies = Dependencies
    }
}
