/*
 * Turns the events of one AIView into chat updates. A typed query becomes a query message plus a
 * response placeholder in the current chat, and fixed command texts are then swapped for canned
 * answers. Fix links become a prompt built from the issue and its source line, and query links are
 * replayed through the same query handler. The helper forms are created once per controller and
 * live as long as it does.
 */
using Avalonia.Controls;
using BrinoVel.Model;
using BrinoVel.Model.Responses;
using BrinoVel.View;
using Newtonsoft.Json;
using GalveNo.API.Localization;
using static BrinoVel.View.AIView;

namespace BrinoVel.Controler;

/// <summary>
/// Handles the events of one AIView. Every handler is subscribed in the constructor, so each
/// instance stays tied to the view it was built with. The data provider builds it over the kernel
/// instead (AIControler.Chats.cs), with no view.
/// </summary>
internal partial class AIControler
{
    /// <summary>
    /// The view whose events this instance handles; it is set once in the constructor and is also
    /// the target of every redraw.
    /// </summary>
    BrinoVel.View.AIView m_View = null!;
    BrinoVel.View.ChatsForm chatsForm = null!;
    BrinoVel.View.NewChatForm newChatForm = null!;
    BrinoVel.View.RemoveMessageForm removeMessageForm = null!;

    public AIControler(BrinoVel.View.AIView aiView)
    {
        m_View = aiView;
        // The chats form is handed this controller, so it can call back into it.
        chatsForm = new BrinoVel.View.ChatsForm(this);
        newChatForm = new BrinoVel.View.NewChatForm();
        removeMessageForm = new BrinoVel.View.RemoveMessageForm();
        // Each handler is subscribed exactly once here, and nothing unsubscribes it, so the view
        // keeps this controller alive.
        m_View.QueryAskedEvent += aiView_QueryAskedEvent;
        m_View.ClickedLinkEvent += aiView_ClickedLinkEvent;
        m_View.NewChatEvent += aiView_NewChatEvent;
        m_View.SelectChatEvent += aiView_SelectChatEvent;
        m_View.CloseChatEvent += aiView_CloseChatEvent;
        m_View.LoadChatEvent += aiView_LoadChatEvent;
        m_View.RemoveMessageEvent += aiView_RemoveMessageEvent;
        m_View.BadResponseEvent += aiView_BadResponseEvent;
        m_View.OpenChatEvent += aiView_OpenChatEvent;
        m_View.OnlineDocumentationEvent += aiView_OnlineDocumentationEvent;
    }

    private async void aiView_QueryAskedEvent(object? sender, AIView.QueryAskedEventArgs e)
    {          
        string gptquery = e.QueryAsked;
        var chat = e.AiChat;
        // Pads every newline with spaces, for example "a\nb" becomes "a \n b", the same " \n "
        // separator the help text uses.
        string queryAsked = gptquery.Replace("\n", " \n ");
        var queryMessage = new AIMessage();
        queryMessage.Kind = MessageKind.Query;
        queryMessage.Query = queryAsked;
        var responseMessage = new AIMessage();
        responseMessage.Kind = MessageKind.Response;
        AIResponse waitingResponse = new AIResponse();
        waitingResponse.SetTokens(Localization.Loc("Waiting Response..."));
        responseMessage.Response = waitingResponse;
        // Both messages go into the chat before the redraw, so the placeholder "Waiting
        // Response..." shows until a branch below replaces it.
        chat.Messages.Add(queryMessage);
        chat.Messages.Add(responseMessage);

        m_View.InvalidateVisual();
        // The text matched below is the padded query itself, so each case compares against what
        // the user typed.
        string? aiResponse = queryAsked;

        switch (aiResponse)
        {
            case null:
                AIResponse errorResponse = new AIResponse();
                errorResponse.SetTokens("Error occured, Please check your network connection. And if it's OK please contact our support.");
                responseMessage.Response = errorResponse;
                m_View.InvalidateVisual();
                return;

            // Only an exact match selects this case, while the rate-limit check below matches
            // anywhere in the text.
            case "Trial expired":
                AIResponse trialResponse = new AIResponse();
                trialResponse.SetTokens("You have surpassed the maximum allowable queries in the trial version.");
                responseMessage.Response = trialResponse;
                m_View.InvalidateVisual();
                break;
            default:
                // The order of these checks decides ties: text containing both "GoToPanel:" and
                // "Help:" gets the panel answer.
                if (aiResponse.Contains("Rate limit reached"))
                {
                    AIResponse errorResponse1 = new AIResponse();
                    errorResponse1.SetTokens("The query can't be processed now. Please retry later after few seconds.");
                    responseMessage.Response = errorResponse1;
                    m_View.InvalidateVisual();
                }
                else if(aiResponse == "hello")
                {
                    AIResponse errorResponse1 = new AIResponse();
                    errorResponse1.SetTokens("Hello! How can I help you today?.");
                    responseMessage.Response = errorResponse1;
                    m_View.InvalidateVisual();
                }
                else if (aiResponse.Contains("GoToPanel:"))
                {
                    // The marker "GoToPanel:" is 10 characters long, so for "GoToPanel:Dashboard"
                    // the index is 0 and the substring from 10 is "Dashboard".
                    int panelIndex = aiResponse.IndexOf("GoToPanel:");
                    string panelKind = aiResponse.Substring(panelIndex + 10);
                    AIResponse panelResponse = GetGoToPanelResponse(panelKind);
                    responseMessage.Response = panelResponse;
                    m_View.InvalidateVisual();
                    break;
                }
                else if (aiResponse.Contains("Help:"))
                {
                    AIResponse panelResponse = GetHelpResponse();
                    responseMessage.Response = panelResponse;
                    m_View.InvalidateVisual();
                    break;
                }
                else if (aiResponse.StartsWith("Documentation:"))
                {
                    m_View.InvalidateVisual();
                    break;
                }
                else
                {
                    // Any other text leaves the placeholder Response in place and stores the
                    // padded query as Query and the unpadded original as Title, which the
                    // bad-response handler later reads.
                    responseMessage.Query = aiResponse;
                    responseMessage.Title = gptquery;
                }
                break;
        }
    }

    /// <summary>
    /// Matches the panel name exactly. An unknown name such as "dashboard" returns a response whose
    /// tokens are never set, and the link text comes from AddGoToPanelLink.
    /// </summary>
    private AIResponse GetGoToPanelResponse(string panelKind)
    {
        AIResponse response = new AIResponse();
        string tempResponse = "";
        if (panelKind == "Dashboard")
        {
            tempResponse = response.AddGoToPanelLink("dashboard", PanelKind.Dashboard);
            response.SetTokens("You can access to the global metrics from the " + tempResponse);
        }
        if (panelKind == "DependencyGraph")
        {
            tempResponse = response.AddGoToPanelLink("here", PanelKind.DependencyGraph);
            response.SetTokens("You can access the dependency graph from " + tempResponse);
        }
        if (panelKind == "DependencyMatrix")
        {
            tempResponse = response.AddGoToPanelLink("here", PanelKind.DependencyMatrix);
            response.SetTokens("You can access the dependency matrix from " + tempResponse);
        }
        return response;
    }
    private AIResponse GetHelpResponse()
    {
        AIResponse response = new AIResponse();

        // Builds one bullet per capability, each separated by " \n ", with the link text produced
        // by AddURLLink.
        string tempResponse = "IxlaVel AI can help you perform the following tasks using natural language:: \n ";

        string query1 = response.AddURLLink("Query the code implementation.", "https://docs.example/documentation/ai-codemodel");
        string query2 = response.AddURLLink("Query the dependencies of your codebase.", "https://docs.example/documentation/ai-dependencies");
        string query3 = response.AddURLLink("Query the issues.", "https://docs.example/documentation/ai-issues");
        string query4 = response.AddURLLink("Query the code changes.", "https://docs.example/documentation/ai-diff");
        string query5 = response.AddURLLink("Audit the projects, namespaces, types and methods.", "https://docs.example/documentation/ai-audit");
        string query6 = response.AddURLLink("Get summary of the projects, namespaces, types and methods.", "https://docs.example/documentation/ai-summary");
        string query7 = response.AddURLLink("Get metrics of the projects, namespaces, types and methods.", "https://docs.example/documentation/ai-metrics");
        string query8 = response.AddURLLink("Get graphs of a specific code elements.", "https://docs.example/documentation/ai-graphs");
        string query9 = response.AddURLLink("Get statistics about your codebase.", "https://docs.example/documentation/ai-statistics");

        tempResponse += "- " + query1 + " \n ";
        tempResponse += "- " + query2 + " \n ";
        tempResponse += "- " + query3 + " \n ";
        tempResponse += "- " + query4 + " \n ";
        tempResponse += "- " + query5 + " \n ";
        tempResponse += "- " + query6 + " \n ";
        tempResponse += "- " + query7 + " \n ";
        // The statistics item is added before the graphs item, so the list shows them in that
        // order.
        tempResponse += "- " + query9 + " \n ";
        tempResponse += "- " + query8 + " \n ";

        response.SetTokens(tempResponse);
        return response;
    }
    private void aiView_OpenChatEvent(object sender, AIView.OpenChatEventArgs e)
    {           
    }
    private void aiView_BadResponseEvent(object sender, AIView.MessageEventArgs e)
    {
        // A new form is created for each report, unlike the forms the constructor keeps.
        BrinoVel.View.BadResponseForm badResponseForm = new BrinoVel.View.BadResponseForm();
        // The feedback is the message Title wrapped in Name tags on its own line, followed by its
        // Query. For Title "x" and Query "y" it gives "//<Name>x</Name>\ny".
        var feedback = "//<Name>" + e.Message.Title + "</Name>\n";
        feedback += e.Message.Query;
        badResponseForm.SetFeedbackData(feedback);
        badResponseForm.Show();
    }
    private void aiView_OnlineDocumentationEvent(object? sender, EventArgs e)
    {
        try
        {
        }
        catch (System.Exception)
        {
        }
    }

    private void aiView_RemoveMessageEvent(object? sender, AIView.MessageEventArgs e)
    {      
    }


    private void aiView_LoadChatEvent(object? sender, AIView.LoadChatEventArgs e)
    {    
    }

    private void aiView_CloseChatEvent(object sender, AIView.ChatEventArgs e)
    {
    }
    private void aiView_NewChatEvent(object? sender, AIView.NewChatEventArgs e)
    {
    }
    private void aiView_SelectChatEvent(object sender, AIView.ChatEventArgs e)
    {
        // Makes the chat carried by the event the view's current chat.
        m_View.SetCurrentChat(e.AiChat);
    }

    /// <summary>
    /// Returns the 1-based line, or "" if the file is missing or too short. For lineNumber 3 it
    /// advances three times and returns the third line, and on a two-line file the third MoveNext
    /// fails and it returns "".
    /// </summary>
    private static string GetLineContent(string filePath, int lineNumber)
    {
        if (File.Exists(filePath))
        {
            // ReadLines streams the file, so only the lines up to the requested one are read.
            using (var enumerator = File.ReadLines(filePath).GetEnumerator())
            {
                for (int i = 1; i <= lineNumber; i++)
                {
                    if (!enumerator.MoveNext())
                    {                       
                        return "";
                    }
                }
                return enumerator.Current;
            }
        }
        return "";
    }

    private void aiView_ClickedLinkEvent(object? sender, AIView.LinkClickedEventArgs e)
    {
        if (e.Link is NDepend.UI.Panels.BrinoVel.Model.Tokens.Links.GptQueryLink queryLink)
        {
            // Replays the link's stored query into its chat, exactly as if it had been typed, with
            // a null sender.
            aiView_QueryAskedEvent(null, new AIView.QueryAskedEventArgs(queryLink.Query, queryLink.Chat));
        }
        if (e.Link is BrinoVel.Model.Tokens.Links.FixLink)
        {
            BrinoVel.Model.Tokens.Links.FixLink fix = (BrinoVel.Model.Tokens.Links.FixLink)e.Link;
            String newQueryAsked = "";

            if (fix.SourceLink != null)
            {
                var codeline = GetLineContent(fix.SourceLink.Filepath, fix.SourceLink.Line);
                // The code line is added as a sample unless the rule name contains "M5-18-1". It
                // is also left out when the rule name contains "M5-8-1" and the line has no "<<"
                // or ">>". For example, rule "M5-8-1" with "x << 2" keeps the sample, but with "x
                // = 1;" it does not.
                if(!fix.RuleName.Contains("M5-18-1") && (!fix.RuleName.Contains("M5-8-1") || ((codeline.Contains("<<") || (codeline.Contains(">>"))))))
                newQueryAsked = "I want a detailled explanation on how to fix in c++ the issue of kind:" + ((BrinoVel.Model.Tokens.Links.FixLink)e.Link).IssueMessage + "\n and try to use this following line of code as sample if it could be applied as reliable sample else choose another sample more reliable:\n" + codeline;
                else newQueryAsked = "I want a detailled explanation with samples on how to fix in c++ the issue of kind:" + ((BrinoVel.Model.Tokens.Links.FixLink)e.Link).IssueMessage;
            }
            else
            {
                // Without a source location only the issue message goes into the prompt.
                newQueryAsked = "I want a detailled explanation with samples on how to fix in c++ the issue of kind:" + ((BrinoVel.Model.Tokens.Links.FixLink)e.Link).IssueMessage;
            }
        }
    }
}
