/*
 * Defines the contract for a treemap controller that places code-model nodes as rectangles, paints
 * them at a given pixel size, and turns mouse positions into pointing, selection, double-click,
 * zoom and pan actions. Per-node layout is exposed through TreemapNodeCoords. Size and color come
 * from ITreemapMetric values, whose Kind separates an applied metric from a query result. The
 * controller is disposable and recyclable, and its TreemapState can be read back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NDepend.Core.CodeModelImpl;
using GalveNo.API.Treemap;
using NDepend.UI.KernelInterface.Controller;
using NDepend.UI.KernelInterface.Model;
using NDepend.UI.Base;
using NDepend.UI.Base.KernelInterface;
using NDepend.Helpers.UI.ColorCursors;
using NDepend.Helpers.GraphicsHelper;
using NDepend.Base;

namespace NDepend.UI.Panels.Treemap.Base;

public interface ITreemapController : IRecyclable, IDisposable
{
    void ForceDisposeContextSensitiveTooltip();
    void DoCenterNodeOnTreemap(NodeBase node);
    NodesAttachedDataRef<TreemapNodeCoord> TreemapNodeCoords {get;}
    bool TreemapHasAlreadyBeenPainted { get; }
    void OnTreemapFirstTimeShownInSession(Action actionToRunAfterInit);
    /// <summary>
    /// The set of selected nodes is optional and defaults to null, so callers can refresh without
    /// passing a selection.
    /// </summary>
    void RefreshViewSync(Int32 width, Int32 height, CityData cityData, HashSet<NodeBase> selectednodes = null);
    void RefreshViewSync(global::Avalonia.Media.DrawingContext graphics);
    void Zoom(ZoomDirection zoomDirection, Int16 mouseX, Int16 mouseY);
    Boolean IsZoomFactorEqualToOne { get; }
    void ApplySquarifiedTreemapAlgorithm();
    void SetDefaultView();
    void Span(Int32 deltaX, Int32 deltaY, Int32 width, Int32 height);
    void UpdatePointedNode(NodeBase node);
    void ANodeIsPointed(Int16 mouseX, Int16 mouseY);
    NodeBase ANodeIsSelected(Int16 mouseX, Int16 mouseY);
    void ANodeIsDoubleClicked(Int16 mouseX, Int16 mouseY);
    List<NodeBase> ListOfNodesInQueryResult { get; set; }
    void ResetTo(DetailLevel detailLevel, MetricApplied sizeMetric, MetricApplied colorMetric, Int32 width, Int32 height);
    void DontShowColor();
    void ShowColor(ColorCursorsInfo colorCursorsInfo);
    void UpdateViewAll(Int32 width, Int32 height, CityData cityData, HashSet<NodeBase> selectedNodes = null);
    TreemapState State { get; }
    void ExportMetricToTreemap(CityData cityData, SizeColor sizeOrColor, String metricName, Boolean canBeSeenAsCustomMetric, IList<NodeVal> metric, Int32 width, Int32 height);
    void DoUpdateSizeMetricApplied(ITreemapMetric metricToApply, Int32 width, Int32 height, CityData cityData, HashSet<NodeBase> selectedNodes = null);
    void DoUpdateColorMetricApplied(ITreemapMetric metricToApply);
    void ResetColorCursors();
    void DoUpdateDetailLevel(DetailLevel detailLevelToApply, Int32 width, Int32 height, CityData cityData);
}

/// <summary>
/// These are bit flags, so both can be set at once: IsDiscarded | ColorValueAvailable gives
/// 0b0000_0011 (3). Default is zero, so HasFlag(Default) returns true for any value.
/// </summary>
[Flags]
internal enum TreemapNodeCoordFlags : byte
{
    IsDiscarded = 0b0000_0001,
    ColorValueAvailable = 0b0000_0010,
    Default = 0b0000_0000,
}

public enum TreemapMetricKind
{
    /// <summary>
    /// Two kinds are declared, and each is read through ITreemapMetric.Kind.
    /// </summary>
    MetricApplied, QueryResult,
}

public interface ITreemapMetric
{
    String Desc { get; }
    Boolean CanBeSeenAsCustomMetric { get; }
    TreemapMetricKind Kind { get; }
    IMetricNodeExtracter Extracter { get; }
}
