using BrinoVel.Model;
using BrinoVel.Model.Responses;
using BrinoVel.Model.Tokens;
using BrinoVel.Model.Tokens.Links;
using GalveNo.API.Localization;
using System.Text.Json.Nodes;

namespace BrinoVel.Controler;

/// <summary>
/// The controler as the data provider builds it, over the kernel and with no view: it keeps the
/// chats of the AI companion and answers their questions, from the query templates of
/// CQlinqManager first, then from the AI service (GptManager).
/// </summary>
internal partial class AIControler
{
    NDepend.UI.Base.KernelInterface.IKernel? m_Kernel;
    GptManager m_GptManager = null!;
    CQlinqManager m_CQlinqManager = null!;
    BrinoVelModel m_Model = null!;

    public AIControler(NDepend.UI.Base.KernelInterface.IKernel? kernel)
    {
        m_Kernel = kernel;
        m_GptManager = new GptManager(kernel);
        m_CQlinqManager = new CQlinqManager();
        m_Model = new BrinoVelModel();
    }

    public void LoadChats(Action<List<BrinoVelChat>> action)
    {
        action(m_Model.Chats);
    }

    /// <summary>
    /// A chat's id is its index in the model.
    /// </summary>
    public void AddNewChat(string name, Action<BrinoVelChat> action)
    {
        var chat = new BrinoVelChat(name) { Id = m_Model.Chats.Count };
        m_Model.Chats.Add(chat);
        action(chat);
    }

    public void LoadChat(int chatId, Action<BrinoVelChat> action)
    {
        action(m_Model.Chats[chatId]);
    }

    /// <summary>
    /// Records an action the user ran on a code element of an answer (a call graph ...).
    /// </summary>
    public void AddChatMessage(int chatId, int nodeId, ActionKind actionKind)
    {
        m_Model.Chats[chatId].Messages.Add(new AIMessage { Kind = MessageKind.ActionProvided, Id = nodeId, ActionKind = actionKind });
    }

    /// <summary>
    /// Answers the question and keeps both in the chat.
    /// </summary>
    public async void TreatQuery(int chatId, string gptquery, Action<AIResponse> action)
    {
        AIResponse response = await GetResponseAsync(gptquery);
        var chat = m_Model.Chats[chatId];
        chat.Messages.Add(new AIMessage { Kind = MessageKind.Query, Query = gptquery });
        chat.Messages.Add(new AIMessage { Kind = MessageKind.Response, Response = response });
        action(response);
    }

    public async void TreatQueryForCity(string gptquery, Action<AIResponse> action)
    {
        action(await GetResponseAsync(gptquery));
    }

    /// <summary>
    /// The AI service answers {"query": "..."} with a query to run, or {"text": "..."} with an
    /// answer to show; an empty reply means it could not be reached.
    /// </summary>
    private async Task<AIResponse> GetResponseAsync(string gptquery)
    {
        string? answer = m_CQlinqManager.TryGetLinqFromQuery(gptquery);
        if (answer == null)
        {
            string reply = "";
            try
            {
                reply = await m_GptManager.SubmitQuery(new JsonObject { ["query"] = gptquery }.ToJsonString());
            }
            catch (System.Net.WebException)
            {
            }
            AIResponse textResponse = new AIResponse();
            if (reply == "")
            {
                textResponse.SetTokens("Error occured, Please check your network connection. And if it's OK please contact our support.");
                return textResponse;
            }
            JsonNode? replyNode = JsonNode.Parse(reply);
            answer = (string?)replyNode?["query"];
            if (answer == null)
            {
                textResponse.SetTokens((string?)replyNode?["text"] ?? "");
                return textResponse;
            }
        }
        if (answer == "hello")
        {
            AIResponse helloResponse = new AIResponse();
            helloResponse.SetTokens("Hello! How can I help you today?.");
            return helloResponse;
        }
        if (answer.StartsWith("GoToPanel:"))
            return GetGoToPanelResponse(answer.Substring(10));
        if (answer.StartsWith("Help:"))
            return GetHelpResponse();
        return GetQueryResponse(answer);
    }

    /// <summary>
    /// The answer is "Kind:query" as CQlinqManager and the samples write it, or a plain query. The
    /// kind tells what a double-click on a row of the result shows.
    /// </summary>
    private AIResponse GetQueryResponse(string answer)
    {
        string kind = "";
        string query = answer;
        int colon = answer.IndexOf(':');
        if (colon > 0 && !answer.Substring(0, colon).Contains(' ') && !answer.Substring(0, colon).Contains('('))
        {
            kind = answer.Substring(0, colon);
            query = answer.Substring(colon + 1);
        }
        var component = new ComponentToken("##query") { ComponentKind = ComponentKind.Query, ComponentData = query };
        if (kind == "Description")
            component.ActionKind = ActionKind.Synthesis;
        else if (kind == "Graph")
            component.ActionKind = ActionKind.CallGraph;
        else
            component.ActionKind = ActionKind.Metrics;

        AIResponse response = new AIResponse();
        response.Tokens.Add(component);
        response.Components[component.Text] = component;
        return response;
    }
}
