using System;
using System.Collections.Generic;
using BrinoVel.Model;
using BrinoVel.Model.Responses;
using BrinoVel.Model.Tokens.Links;
using GalveNo.API.AI.Model;
using GalveNo.API.Treemap;

namespace NDepend.Data.Providers
{
    /// <summary>
    /// The commands of the dependency matrix, of the code city's tours and colours, and of the AI
    /// chats that the screens and the server send. The matrix and the code city are not computed
    /// yet: their commands say so. The chats are the AI companion's (AIControler).
    /// </summary>
    public partial class XDataProvider
    {
        const string MatrixNotWritten = "The dependency matrix is not computed yet.";
        const string TreemapNotWritten = "The code city is not drawn yet.";
        const string AINotWritten = "The AI companion's actions are not run yet.";

        public void UpdateMatrix() { throw new NotSupportedException(MatrixNotWritten); }
        public void OpenHorizontalNode(int index) { throw new NotSupportedException(MatrixNotWritten); }
        public void Triangularize() { throw new NotSupportedException(MatrixNotWritten); }
        public void RemoveEmptyRows() { throw new NotSupportedException(MatrixNotWritten); }
        public void RemoveEmptyColumns() { throw new NotSupportedException(MatrixNotWritten); }
        public void RemoveEmptyRowsColumns() { throw new NotSupportedException(MatrixNotWritten); }
        public void RemoveThirdPartyRows() { throw new NotSupportedException(MatrixNotWritten); }
        public void RemoveApplicationRows() { throw new NotSupportedException(MatrixNotWritten); }
        public void SwapHeaders() { throw new NotSupportedException(MatrixNotWritten); }
        public void CopyMatrixVerticalToHorizontal() { throw new NotSupportedException(MatrixNotWritten); }
        public void CopyMatrixHorizontalToVertical() { throw new NotSupportedException(MatrixNotWritten); }
        public void OnMatrixUndo() { throw new NotSupportedException(MatrixNotWritten); }
        public void OnMatrixRedo() { throw new NotSupportedException(MatrixNotWritten); }
        public void OnCellWeightChanged(string newWeight) { throw new NotSupportedException(MatrixNotWritten); }
        public void ViewProjectsOnMatrix() { throw new NotSupportedException(MatrixNotWritten); }
        public void ViewApplicationProjectsOnMatrix() { throw new NotSupportedException(MatrixNotWritten); }
        public void ViewNamespacesOnMatrix() { throw new NotSupportedException(MatrixNotWritten); }
        public void ViewApplicationNamespacesOnMatrix() { throw new NotSupportedException(MatrixNotWritten); }
        public void SetBindingNone() { throw new NotSupportedException(MatrixNotWritten); }
        public void SetBinding() { throw new NotSupportedException(MatrixNotWritten); }
        public void CloseHorizontalNode(int index) { throw new NotSupportedException(MatrixNotWritten); }
        public void OpenVerticalNode(int index) { throw new NotSupportedException(MatrixNotWritten); }
        public void CloseVerticalNode(int index) { throw new NotSupportedException(MatrixNotWritten); }
        public void OpenMatrixCell(int nodeA, int nodeB) { throw new NotSupportedException(MatrixNotWritten); }
        public void ExportNodesOnMatrix(List<int> nodes) { throw new NotSupportedException(MatrixNotWritten); }
        public void SetBindingIndex() { throw new NotSupportedException(MatrixNotWritten); }
        public void DoUpdateTreemapShowColor(int id, bool showColor, int width, int height, List<int> selectedNodes) { throw new NotSupportedException(TreemapNotWritten); }
        public void DoUpdateTreemapColor(int id, CityData cityData, MetricApplied metric, int width, int height, List<int> selectedNodes) { throw new NotSupportedException(TreemapNotWritten); }
        public void ModifyCity(int id, int width, int height, CityData cityData, CityCommandsData cityCommandsdata = null, Action<string> action = null) { throw new NotSupportedException(TreemapNotWritten); }
        public void StopTour(int id, int width, int height, CityData cityData, CityCommandsData cityCommandsdata) { throw new NotSupportedException(TreemapNotWritten); }
        public void PauseTour(int id) { throw new NotSupportedException(TreemapNotWritten); }
        public void GotoStepTour(int id, int step, int width, int height, CityData cityData, CityCommandsData cityCommandsdata) { throw new NotSupportedException(TreemapNotWritten); }
        public void StartTour(int id, int width, int height, CityData cityData, CityCommandsData cityCommandsdata, ZenithMetric metric, ZenithScope scope) { throw new NotSupportedException(TreemapNotWritten); }
        public void RefreshTreemap(int id, int width, int height) { throw new NotSupportedException(TreemapNotWritten); }
        public void ExecuteChatAction(AIMessage message, Action<AIResponse> action) { throw new NotSupportedException(AINotWritten); }
        public void LoadChats(Action<List<BrinoVelChat>> action) { m_AIController.LoadChats(action); }
        public void TreatQuery(int chatId, string gptquery, Action<AIResponse> action) { m_AIController.TreatQuery(chatId, gptquery, action); }
        public void AddNewChat(string name, Action<BrinoVelChat> action) { m_AIController.AddNewChat(name, action); }
        public void AddChatMessage(int chatId, int nodeId, ActionKind actionKind) { m_AIController.AddChatMessage(chatId, nodeId, actionKind); }
        public void LoadChat(int chatId, Action<BrinoVelChat> action) { m_AIController.LoadChat(chatId, action); }
    }
}
