using System.Collections.Generic;

namespace GalveNo.API.Treemap
{
    /// <summary>
    /// The settings of the code city (treemap) view: the limits over which buildings burn or
    /// stand out, what is shown, the camera, and the pins put on elements.
    /// </summary>
    public class CityData
    {
        public string CityZone { get; set; }
        public int MaxNodes { get; set; } = 500;
        public bool Is3D { get; set; }
        public float Zoom { get; set; }
        public float PanX { get; set; }
        public float PanY { get; set; }
        public int Pitch { get; set; }
        public int Yaw { get; set; }
        public DiffMetricType DiffMetricType { get; set; }

        public int ClassCouplingLimit { get; set; } = 15;
        public int ClassLocLimit { get; set; } = 500;
        public int ClassPopularityLimit { get; set; }
        public int MethodCouplingLimit { get; set; } = 15;
        public int MethodLocLimit { get; set; } = 50;
        public int MethodPopularityLimit { get; set; }
        public int MethodFireCCLimit { get; set; } = 20;
        public int MethodFireIssuesLimit { get; set; }
        public int MethodFireLocLimit { get; set; } = 50;
        public int TypeFireIssuesLimit { get; set; }
        public int TypeFireLocLimit { get; set; } = 500;
        public int HotIssuesThreshold { get; set; }
        public int MediumIssuesThreshold { get; set; }
        public int TopIssuesThreshold { get; set; }

        public bool ShowClouds { get; set; }
        public bool ShowLowLevelCode { get; set; }
        public bool ShowModifiedCode { get; set; }
        public bool ShowNewCode { get; set; }
        public bool ShowNewIssues { get; set; }
        public bool ShowParents { get; set; }
        public bool ShowPopulars { get; set; }
        public bool ShowPriority { get; set; }
        public bool ShowSkyLineLimit { get; set; }
        public bool ShowTooltip { get; set; }

        public List<PinData> PinDatas { get; set; } = new List<PinData>();
    }

    /// <summary>
    /// A note pinned on a code element of the city, with its colour.
    /// </summary>
    public class PinData
    {
        public int CodeElementId { get; set; }
        public string CodeElement { get; set; }
        public string Note { get; set; }
        public string Color { get; set; }
    }

    /// <summary>
    /// What a change of the city acts on: the elements selected, the one aimed at, and the
    /// point the view centres on.
    /// </summary>
    public class CityCommandsData
    {
        public HashSet<int> SelectedNodes { get; set; } = new HashSet<int>();
        public int TargetId { get; set; }
        public string TargetName { get; set; }
        public bool HighLightDependencies { get; set; }
        public int NodeCenterX { get; set; }
        public int NodeCenterY { get; set; }
    }
}
