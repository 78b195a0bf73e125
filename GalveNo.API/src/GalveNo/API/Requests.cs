using System.Collections.Generic;
using GalveNo.API.Treemap;

namespace GalveNo.API
{

	/// <summary>
	/// Request structure for updating treemap color coding.
	/// </summary>
	/// <param name="id">The unique identifier of the graph.</param>
	/// <param name="metric">The metric value to use for color calculation.</param>
	/// <param name="width">The width of the treemap container for layout computation.</param>
	/// <param name="height">The height of the treemap container for layout computation.</param>
	/// <param name="cityData">The city structure data containing districts and buildings.</param>
	/// <param name="selectedNodes">The list of selected node IDs for highlighting.</param>
	public record DoUpdateTreemapColorRequest(
		int id,
		int metric,
		int width,
		int height,
		CityData cityData,
		List<int> selectedNodes
	);

	/// <summary>
	/// Request structure for updating visible nodes in the graph visualization.
	/// </summary>
	/// <param name="idGraph">The unique identifier of the graph.</param>
	/// <param name="currentNode">The list of current node IDs to display.</param>
	/// <param name="graphDep">The graph dependency depth level.</param>
	/// <param name="addedNodes">The set of previously displayed node IDs.</param>
	/// <param name="appendedNodes">The list of nodes to add to the visualization.</param>
	/// <param name="isMetricsVisible">Whether metrics are visible in the visualization.</param>
	/// <param name="isThirdPartyVisible">Whether third-party elements are visible.</param>
	/// <param name="isNewState">Whether this is a fresh state reset or incremental update.</param>
	/// <param name="elementCenter">The node ID to center the visualization on.</param>
	/// <param name="maxNodes">The maximum number of nodes to display.</param>
	public record UpdateGraphFromNodesRequest(
		int idGraph,
		List<int> currentNode,
		int graphDep,
		HashSet<int> addedNodes,
		List<int> appendedNodes,
		bool isMetricsVisible,
		bool isThirdPartyVisible,
		bool isNewState,
		int elementCenter,
		int maxNodes
	);

	/// <summary>
	/// Request structure for updating treemap size coding.
	/// </summary>
	/// <param name="id">The unique identifier of the graph.</param>
	/// <param name="metric">The metric name to use for size calculation.</param>
	/// <param name="width">The width of the treemap container for layout computation.</param>
	/// <param name="height">The height of the treemap container for layout computation.</param>
	/// <param name="cityData">The city structure data containing districts and buildings.</param>
	/// <param name="selectedNodes">The list of selected node IDs for highlighting.</param>
	public record DoUpdateTreemapSizeRequest(
		int id,
		string metric,
		int width,
		int height,
		CityData cityData,
		List<int> selectedNodes
	);

	/// <summary>
	/// Request structure for stopping an active tour animation.
	/// </summary>
	/// <param name="id">The unique identifier of the graph.</param>
	/// <param name="width">The width of the treemap container.</param>
	/// <param name="height">The height of the treemap container.</param>
	/// <param name="cityData">The current city structure data.</param>
	/// <param name="cityCommandsdata">The commands generated during the tour.</param>
	public record StopTourRequest(
		int id,
		int width,
		int height,
		CityData cityData,
		CityCommandsData cityCommandsdata
	);

}
