using System;
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Threading;
using GalveNo.API.CodeModel;
using GalveNo.API.Dashboard;
using GalveNo.API.Treemap;

namespace GalveNo.GUI;

public partial class TreemapView : UserControl
{
    /// <summary>
    /// Stores the current zoom level to apply to the treemap.
    /// </summary>
    private double m_zoom = 1.0;
    
    /// <summary>
    /// Current metric applied to the node sizes.
    /// </summary>
    private MetricApplied m_CurrentSizeDetail;

    /// <summary>
    /// Current metric applied to the node colors.
    /// </summary>
    private MetricApplied m_CurrentColorDetail;

    /// <summary>
    /// Current detail level of the treemap.
    /// </summary>
    internal DetailLevel m_CurrentDetailLevel;
    
    /// <summary>
    /// Timer used to debounce resize events, so the layout is redone once the resizing settles
    /// rather than on every size change.
    /// </summary>
    private DispatcherTimer _resizeTimer;

    /// <summary>
    /// Saves the selected node proxy so that it can be identified across interactions.
    /// </summary>
    private NodeBaseProxy m_SelectedPin;

    /// <summary>
    /// Holds the indexes of the selected nodes
    /// </summary>
    private List<int> m_SelectedNodes = new List<int>();
    
    /// <summary>  
    /// TreemapControl is the main component of this screen. 
    /// </summary>  
    public TreemapControl treemap;

    /// <summary>
    /// City data for the treemap, kept public so other views can read and replace it.
    /// </summary>
    public CityData CityData;

    /// <summary>
    /// Indicates whether the treemap is in 3D mode.
    /// </summary>
    public bool Is3D = false;

    /// <summary>
    /// The main view hosting this treemap view.
    /// </summary>
    public MainView m_MainView = null;

    /// <summary>
    /// Tracks whether the call graph has been initialized.
    /// </summary>
    private  bool m_IsCallGraphInitialized = false;

    /// <summary>
    /// Call graph panel control; m_IsCallGraphInitialized records whether it has been set up yet.
    /// </summary>
    private Components.CallGraph _callGraphControl;

    /// <summary>
    /// Code query panel hosted by this view.
    /// </summary>
    private Components.CodeQuery m_CodeQuery;

    /// <summary>
    /// Represents the code tree view.
    /// </summary>
    private Components.CodeTreeView m_codeTreeView;
    
    /// <summary>
    /// Indicates the tour status
    /// </summary>
    private bool _isPaused;
    
    /// <summary>
    /// Indicates the tour status
    /// </summary>
    public bool _isTourActive;
    
    /// <summary>
    /// The duration of one step
    /// </summary>
    const float STEP_DURATION = 2.5f;

    /// <summary>
    /// Dashboard data for the loaded codebase; null until it is assigned.
    /// </summary>
    private DashboardData m_DashboardData = null;
    
    /// <summary>
    /// Holds the time of the last user interaction
    /// </summary>
    DateTime _lastUserInteractionTime;
    
    /// <summary>
    /// Holds the current tour step
    /// </summary>
    int m_TourStep;

    /// <summary>
    /// Commands entered in the terminal, oldest first; _historyIndex points into this list, with -1
    /// meaning no entry is selected.
    /// </summary>
    readonly List<string> _commandHistory = [];
    
    /// <summary>
    /// Holds the index of the last selected command in the queries history
    /// </summary>
    int _historyIndex = -1;
    
    /// <summary>
    /// Indicates whether the slider is being dragged by the user.
    /// </summary>
    private bool _isUserDraggingSlider = false;
    
    /// <summary>
    /// Tracks whether the treemap config sidebar is in an expanded or collapsed state.
    /// </summary>
    private bool _isCollapsed = false;

    private static Action<object> aso;
}
