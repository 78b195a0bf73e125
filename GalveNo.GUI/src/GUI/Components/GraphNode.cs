/*
 * Wraps an API BasicGraphNode for display in the Avalonia GUI. Most read-only properties pass
 * straight through to the wrapped node. Colours, bitmaps, visibility flags, names and the Parents
 * string list are set by callers and held only in this class. Name and IsRealNode write through to
 * the wrapped node. The constructor sets only the namespace icon, so other display state stays
 * unset until assigned. Metrics starts as an empty NodeMetrics.
 */
using Avalonia.Media;
using Avalonia.Media.Imaging;
using System.Collections.Generic;

namespace GalveNo.GUI.Components
{
	public class GraphNode
	{
		#region Members

		/// <summary>
		/// Set once by the constructor and read by every pass-through property; those getters
		/// dereference it without checks, so it must not be null.
		/// </summary>
		private GalveNo.API.Graph.BasicGraphNode m_graphNode;

		#endregion

		public NodeMetrics Metrics { get; set; } = new NodeMetrics();

		public List<GraphNode> CompactChildren { get; set; } = new List<GraphNode>();

		#region Constructor

		public GraphNode(  GalveNo.API.Graph.BasicGraphNode graphNode)
		{
			m_graphNode = graphNode;
            NamespaceBitmap = GalveNo.Helpers.BitmapManager.NodeIcon_Namespace;
        }

        #endregion

        #region Public Properties

        public GalveNo.API.Graph.BasicGraphNode Underlying
        {
            get
            {
                return m_graphNode;
            }
        }

		/// <summary>
		/// Names up to 30 characters come back unchanged; a 45-character name becomes its first 30
		/// characters plus "…", 31 in all; a null name stays null.
		/// </summary>
		public string ReducedName
		{
			get
			{
				if (m_graphNode.Name == null)
					return null;
				return	m_graphNode.Name.Length > 30 ? m_graphNode.Name.Substring(0,30) + "…" : m_graphNode.Name;
			}
		}

		public string Name
		{
			get
			{
				return m_graphNode.Name;
			}
			set
			{
				m_graphNode.Name = value;
			}
		}

        private string m_ParentName;
        /// <summary>
        /// For third-party nodes "(External)" is appended with no separating space; when no parent
        /// name was set, concatenation with null yields just "(External)".
        /// </summary>
        public string ParentName
		{
			get
			{
				string name = m_ParentName;
				if (m_graphNode.IsThirdParty)
					name += "(External)";

				return name;
			}
            set
            {
				m_ParentName = value;
			}
		}
         
        /// <summary>
        /// Returns the third entry only when Parents holds exactly three entries; a missing list or
        /// any other count gives an empty string.
        /// </summary>
        public string ParentClassName
        {
            get
            {
                if (Parents != null && Parents.Count == 3)
                    return Parents[2];
                else
                    return "";
			}
		}

        public int ID
		{
			get
			{
				return m_graphNode.CodeElementId;
			}
		}

		/// <summary>
		/// Reads the wrapped node's own parent list, not the Parents string list, and takes the
		/// NodeId of its last entry; 0 means no parents.
		/// </summary>
		public int ParentId
		{	
			get
			{
				if (m_graphNode.Parents.Count > 0)
					return m_graphNode.Parents[m_graphNode.Parents.Count-1].NodeId;
				return 0;
			}
		}
        /// <summary>
        /// Index-based variant of ParentId: an index at or beyond the parent count returns 0, the
        /// same value used for no parent.
        /// </summary>
        public int GetparentId(int index)
        {
            if (m_graphNode.Parents.Count > index)
                return m_graphNode.Parents[index].NodeId;
            return 0;
        }
        /// <summary>
        /// Masks KindOfElement with the three flags, so the result is true when any one of method,
        /// instance constructor or static constructor is set.
        /// </summary>
        public bool IsMethod
		{
			get
			{
				return (m_graphNode.KindOfElement & (GalveNo.API.CodeModel.KindOfElement.Method | GalveNo.API.CodeModel.KindOfElement.InstanceConstructor | GalveNo.API.CodeModel.KindOfElement.StaticConstructor)) > 0;
			}
		}


		public IBrush Color { get; set;}
		
		#endregion

		public Color BorderColor {get;set;}
        public IBrush BorderColorBrush {  get; set; }
        public IBrush ParentColor { get;  set; }
		/// <summary>
		/// Returns the wrapped node's list itself, so changes made through it change the wrapped
		/// node.
		/// </summary>
		public System.Collections.Generic.List<GalveNo.API.Graph.GraphNodeParent> RealParents { get { return m_graphNode.Parents; } }
		
		
		
		public GalveNo.API.CodeModel.KindOfElement Kind
		{
			get
			{
				return m_graphNode.KindOfElement;
			}
		}
		#region UI members
		public int ColumnCount { get; set; }
		public bool IsNamespaceVisible { get; set; }

		public string NamespaceName { get; set; }

		public bool IsTypeVisible { get; set; }

        public string TypeName { get; set; }
        public bool IsVisible
        {
            get
            {
                return m_graphNode.IsVisible;
            }
        }
		public string ProjectName { get; set; }

		public Bitmap NamespaceBitmap { get; set; }

		public Bitmap Bitmap { get; set; }

		public Bitmap ParentBitmap { get; set; }
		#endregion

		public bool IsGroupNode { get; set; }
		public bool HasSubgroups { get; set; }
		/// <summary>
		/// Caller-assigned names, separate from RealParents; ParentClassName reads index 2 of this
		/// list.
		/// </summary>
		public List<string> Parents { get; set; }
        public float LCOM
		{
			get
			{
				return m_graphNode.LCOM;
			}
		}

		public bool IsCohesive
		{
			get
			{
				return m_graphNode.IsCohesive;
			}
		}
		
		
		
		#region getter Metrics


		public bool IsRealNode
		{
			get
			{
				return m_graphNode.IsRealNode;
			}
			set
			{
				m_graphNode.IsRealNode = value;
			}
		}

		

		public bool IsMetricsVisible
		{
			get
			{
				return m_graphNode.IsMetricsVisible;
			}
		}

		public bool IsDebtRatioVisible
		{
			get
			{
				return m_graphNode.IsDebtRatioVisible;
			}
		}

		public bool IsDependenciesVisible
		{
			get
			{
				return m_graphNode.IsDependenciesVisible;
			}
		}

		public string DebtRatio
		{
			get
			{
				return m_graphNode.DebtRatio;
			}
		}
        public string NbUsedNodes
        {
            get
            {
                return m_graphNode.NbUsedNodes;
            }
        }
        public string DebtRatioBackColor { get; set; }
        public string DebtRatioForeColor { get; set; }
		public string Debt
		{
			get
			{
				return m_graphNode.Debt;
			}
		}

		public string Maintainability
		{
			get
			{
				return m_graphNode.Maintainability;
			}
		}

		public string MaintainabilityColor { get; set; }

		public string CC
		{
			get
			{
				return m_graphNode.CC;
			}
		}

		public string LOC
		{
			get
			{
				return m_graphNode.LOC;
			}
		}
        /// <summary>
        /// Joins the count and a localized word with a space; with NbUsed 5 the label is "5 "
        /// followed by Loc("used").
        /// </summary>
        public string NbUsedLabel
        {
            get
            {
                return m_graphNode.NbUsed.ToString() + " "+ GalveNo.API.Localization.Localization.Loc("used");
            }
		}
        public string NbUsingMeLabel
        {
            get
            {
                return m_graphNode.NbUsingMe.ToString()+" "+ GalveNo.API.Localization.Localization.Loc("using me");
            }
		}
        public int NbUsed
        {
            get
            {
                return m_graphNode.NbUsed;
            }
        }

        public int NbUsingMe
        {
            get
            {
                return m_graphNode.NbUsingMe;
            }
		}
		public bool IsThirdParty
		{
			get
			{
				return m_graphNode.IsThirdParty;
			}
		}
		#endregion
	}

}
