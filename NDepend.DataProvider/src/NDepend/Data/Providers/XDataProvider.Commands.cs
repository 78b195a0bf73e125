using System;
using System.Collections.Generic;
using System.Linq;
using BrinoVel.Model;
using BrinoVel.Model.Responses;
using BrinoVel.Model.Tokens.Links;
using GalveNo.API.AI.Model;
using NDepend.Core.CodeModelImpl;
using NDepend.UI.Panels.Treemap;
using GalveNo.API.Matrix;
using GalveNo.API.Treemap;

namespace NDepend.Data.Providers
{
    /// <summary>
    /// The commands of the dependency matrix (each sends the matrix back through MatrixCalculated),
    /// of the code city's tours, colours and highlights, and of the AI chats that the screens and
    /// the server send. The chats are the AI companion's (AIControler).
    /// </summary>
    public partial class XDataProvider
    {
        /// <summary>Sends the matrix as it is now.</summary>
        void MatrixCalculated()
        {
            m_ProxyNotifications.MatrixCalculated(m_MatrixControler.GetMatrixData());
        }


        public void UpdateMatrix() { MatrixCalculated(); }
        public void OpenHorizontalNode(int index) { m_MatrixControler.OpenHorizontalNode(index); MatrixCalculated(); }
        public void Triangularize() { m_MatrixControler.Triangularize(); MatrixCalculated(); }
        public void RemoveEmptyRows() { m_MatrixControler.RemoveEmpty(true, false); MatrixCalculated(); }
        public void RemoveEmptyColumns() { m_MatrixControler.RemoveEmpty(false, true); MatrixCalculated(); }
        public void RemoveEmptyRowsColumns() { m_MatrixControler.RemoveEmpty(true, true); MatrixCalculated(); }
        public void RemoveThirdPartyRows() { m_MatrixControler.RemoveRows(true); MatrixCalculated(); }
        public void RemoveApplicationRows() { m_MatrixControler.RemoveRows(false); MatrixCalculated(); }
        public void SwapHeaders() { m_MatrixControler.SwapHeaders(); MatrixCalculated(); }
        public void CopyMatrixVerticalToHorizontal() { m_MatrixControler.CopyMatrixVerticalToHorizontal(); MatrixCalculated(); }
        public void CopyMatrixHorizontalToVertical() { m_MatrixControler.CopyMatrixHorizontalToVertical(); MatrixCalculated(); }
        public void OnMatrixUndo() { m_MatrixControler.Undo(); MatrixCalculated(); }
        public void OnMatrixRedo() { m_MatrixControler.Redo(); MatrixCalculated(); }
        public void OnCellWeightChanged(string newWeight) { m_MatrixControler.SetWeight(newWeight); MatrixCalculated(); }
        public void ViewProjectsOnMatrix() { m_MatrixControler.View(false, false); MatrixCalculated(); }
        public void ViewApplicationProjectsOnMatrix() { m_MatrixControler.View(false, true); MatrixCalculated(); }
        public void ViewNamespacesOnMatrix() { m_MatrixControler.View(true, false); MatrixCalculated(); }
        public void ViewApplicationNamespacesOnMatrix() { m_MatrixControler.View(true, true); MatrixCalculated(); }
        public void SetBindingNone() { m_MatrixControler.SetBinding(MatrixBindingMode.None); MatrixCalculated(); }
        public void SetBinding() { m_MatrixControler.SetBinding(MatrixBindingMode.Bind); MatrixCalculated(); }
        public void CloseHorizontalNode(int index) { m_MatrixControler.CloseHorizontalNode(index); MatrixCalculated(); }
        public void OpenVerticalNode(int index) { m_MatrixControler.OpenVerticalNode(index); MatrixCalculated(); }
        public void CloseVerticalNode(int index) { m_MatrixControler.CloseVerticalNode(index); MatrixCalculated(); }
        public void OpenMatrixCell(int nodeA, int nodeB) { m_MatrixControler.OpenMatrixCell(nodeA, nodeB); MatrixCalculated(); }
        public void ExportNodesOnMatrix(List<int> nodes) { m_MatrixControler.ViewNodes(nodes.Where(allnodes.ContainsKey).Select(id => allnodes[id]).ToList()); MatrixCalculated(); }
        public void SetBindingIndex() { m_MatrixControler.SetBinding(MatrixBindingMode.BindAndDisplayIndex); MatrixCalculated(); }
        public void DoUpdateTreemapShowColor(int id, bool showColor, int width, int height, List<int> selectedNodes) { if (TreemapControllers.ContainsKey(id)) TreemapControllers[id].DoUpdateShowColor(showColor, width, height, new HashSet<NodeBase>(selectedNodes.Where(allnodes.ContainsKey).Select(n => allnodes[n]))); }
        public void DoUpdateTreemapColor(int id, CityData cityData, MetricApplied metric, int width, int height, List<int> selectedNodes) { if (TreemapControllers.ContainsKey(id)) TreemapControllers[id].DoUpdateColorMetricApplied(new TreemapMetricApplied(metric), width, height, new HashSet<NodeBase>(selectedNodes.Where(allnodes.ContainsKey).Select(n => allnodes[n]))); }
        /// <summary>
        /// The code city drawn again with the elements of the commands (the selected ones, the
        /// target and, when the dependencies are asked, the element at the point with the elements
        /// it uses and that use it) highlighted; the 3D camera of the city data (zoom, pitch, yaw)
        /// is not applied.
        /// </summary>
        public void ModifyCity(int id, int width, int height, CityData cityData, CityCommandsData cityCommandsdata = null, Action<string> action = null)
        {
            if (!TreemapControllers.ContainsKey(id)) return;
            var selected = new HashSet<NodeBase>((cityCommandsdata?.SelectedNodes ?? new HashSet<int>()).Append(cityCommandsdata?.TargetId ?? 0).Where(allnodes.ContainsKey).Select(n => allnodes[n]));
            if (cityCommandsdata?.HighLightDependencies == true && TreemapControllers[id].GetMovedPointIntreemap(cityCommandsdata.NodeCenterX, cityCommandsdata.NodeCenterY) is NodeBase center)
                selected.UnionWith(center.NodesThatIUse.Concat(center.NodesWhichUseMe).Append(center));
            TreemapControllers[id].Highlight(selected, width, height);
        }
        public void StopTour(int id, int width, int height, CityData cityData, CityCommandsData cityCommandsdata) { if (TreemapControllers.ContainsKey(id)) TreemapControllers[id].StopTour(width, height); }
        public void PauseTour(int id) { if (TreemapControllers.ContainsKey(id)) TreemapControllers[id].PauseTour(); }
        public void GotoStepTour(int id, int step, int width, int height, CityData cityData, CityCommandsData cityCommandsdata) { if (TreemapControllers.ContainsKey(id)) TreemapControllers[id].GotoStepTour(step, width, height); }
        public void StartTour(int id, int width, int height, CityData cityData, CityCommandsData cityCommandsdata, ZenithMetric metric, ZenithScope scope) { if (TreemapControllers.ContainsKey(id)) TreemapControllers[id].StartTour(width, height, metric, scope); }
        public void RefreshTreemap(int id, int width, int height) { if (TreemapControllers.ContainsKey(id)) TreemapControllers[id].Refresh(width, height); }
        /// <summary>
        /// The answer to an action the user ran on a code element of a chat (message.Id, its
        /// ActionKind): the element's metrics, its synthesis or its call graph, as one component.
        /// </summary>
        public void ExecuteChatAction(AIMessage message, Action<AIResponse> action)
        {
            if (!allnodes.TryGetValue(message.Id, out var node)) return;
            var component = new BrinoVel.Model.Tokens.ComponentToken("##action") { ActionKind = message.ActionKind, ComponentData = node.m_Id.ToString() };
            switch (message.ActionKind)
            {
                case ActionKind.Synthesis:
                    component.ComponentKind = ComponentKind.Synthesis;
                    break;
                case ActionKind.CallGraph:
                    // The call graph's data is "id$$full name$$element type".
                    component.ComponentKind = ComponentKind.CallGraph;
                    component.ComponentData = node.m_Id + "$$" + node.FullName + "$$" + GetNodeBaseProxyFromNodeBase(node).GetElementType();
                    break;
                default:
                    component.ComponentKind = ComponentKind.Metrics;
                    break;
            }
            var response = new AIResponse();
            response.Tokens.Add(component);
            response.Components[component.Text] = component;
            action?.Invoke(response);
        }
        public void LoadChats(Action<List<BrinoVelChat>> action) { m_AIController.LoadChats(action); }
        public void TreatQuery(int chatId, string gptquery, Action<AIResponse> action) { m_AIController.TreatQuery(chatId, gptquery, action); }
        public void AddNewChat(string name, Action<BrinoVelChat> action) { m_AIController.AddNewChat(name, action); }
        public void AddChatMessage(int chatId, int nodeId, ActionKind actionKind) { m_AIController.AddChatMessage(chatId, nodeId, actionKind); }
        public void LoadChat(int chatId, Action<BrinoVelChat> action) { m_AIController.LoadChat(chatId, action); }
    }
}
