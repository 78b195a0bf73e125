/*
 * Drives the AI prompt page from three entry points: a clicked query result row, a code
 * context-menu action, and a method picked in the search popup. The row and menu paths check the
 * element kind and show an alert for types, namespaces and projects. Otherwise every path stores
 * the element in currentNode, refreshes the option text and builds a prompt. currentNode is the
 * state the handlers share, and the issues popup reads it to query that element's issues.
 */
using Avalonia.Controls;
using Avalonia.Input;
using IxlaVel.Windows;
using NDepend.UI.Shared.CodeContextMenu;
using System;
using GalveNo.API.CodeModel;
using GalveNo.API.Query;
using GalveNo.CodeModel;
using KindOfNode = GalveNo.API.CodeModel.KindOfElement;

namespace GalveNo.GUI;

public partial class PromptAssistantPage : UserControl
{
    /// <summary>
    /// Kind flags are tested in order, so a node carrying several kind bits takes the first
    /// matching branch. A node matching none of the five tests does nothing.
    /// </summary>
    public async void ShowIssuePrompt(CCQueryRowResult rowresult)
    {
        if ((rowresult.NodeProxy.KindOfNode & KindOfNode.KindOfMethod) != 0)
        {
            currentNode = rowresult.NodeProxy;
            // A method row is treated as refactoring work: the Refactor task is ticked before the
            // option text is refreshed and the prompt generated.
            TaskRefactor.IsChecked = true;
            UpdateSelectedOptionsText();
            GeneratePrompt();
        }
        else if ((rowresult.NodeProxy.KindOfNode & KindOfNode.KindsOfType) != 0)
        {
            await MessageBox.Show(this, "AI Prompt", "This issue concern the whole class, it's recommended to generate the AI prompt per method issue. ", MessageKind.Alert);
        }
        else if ((rowresult.NodeProxy.KindOfNode & KindOfNode.KindOfNamespace) != 0)
        {
            await MessageBox.Show(this, "AI Prompt", "This issue concern the whole namespace, it's recommended to generate the AI prompt per method issue. ", MessageKind.Alert);
        }
        else if ((rowresult.NodeProxy.KindOfNode & KindOfNode.KindOfProject) != 0)
        {
            await MessageBox.Show(this, "AI Prompt", "This issue concern the whole project, it's recommended to generate the AI prompt per method issue. ", MessageKind.Alert);
        } else if ((rowresult.NodeProxy.KindOfNode & KindOfNode.KindOfApplication) != 0)
        {
            // The row is kept in currentIssue and only its node Id is passed to GetIssueData. The
            // callback receives the element, a line and a rule, and the rule is not used here.
            currentIssue = rowresult;
            CCApplication.GetInstance().PlatformProxy.GetIssueData(currentIssue.NodeProxy.Id, (nodeBaseProxy, line, rule) =>
            {
                // The element from the lookup is filtered again with the same type, namespace and
                // project checks as the row. Anything else gets a Resolve Issue prompt built for
                // the returned line.
                if ((nodeBaseProxy.KindOfNode & KindOfNode.KindsOfType) != 0)
                {
                    MessageBox.Show(this, "AI Prompt", "This issue concern the whole class, it's recommended to generate the AI prompt per method issue. ", MessageKind.Alert);
                }
                else if ((nodeBaseProxy.KindOfNode & KindOfNode.KindOfNamespace) != 0)
                {
                    MessageBox.Show(this, "AI Prompt", "This issue concern the whole namespace, it's recommended to generate the AI prompt per method issue. ", MessageKind.Alert);
                }
                else if ((nodeBaseProxy.KindOfNode & KindOfNode.KindOfProject) != 0)
                {
                    MessageBox.Show(this, "AI Prompt", "This issue concern the whole project, it's recommended to generate the AI prompt per method issue. ", MessageKind.Alert);
                }
                else
                {
                    currentNode = nodeBaseProxy;
                    TaskResolveIssue.IsChecked = true;
                    UpdateSelectedOptionsText();
                    GenerateIssuePrompt(line);
                }
            });
        }
    }

    /// <summary>
    /// Unlike ShowIssuePrompt there is no method test here, so any kind other than type, namespace
    /// or project reaches the prompt branch.
    /// </summary>
    public void SetData(NodeBaseProxy nodeBaseProxy, MenuAction menuAction)
    {
        if ((nodeBaseProxy.KindOfNode & KindOfNode.KindsOfType) != 0)
        {
            MessageBox.Show(this, "AI Prompt", "This issue concern the whole class, it's recommended to generate the AI prompt per method issue. ", MessageKind.Alert);
        }
        else if ((nodeBaseProxy.KindOfNode & KindOfNode.KindOfNamespace) != 0)
        {
            MessageBox.Show(this, "AI Prompt", "This issue concern the whole namespace, it's recommended to generate the AI prompt per method issue. ", MessageKind.Alert);
        }
        else if ((nodeBaseProxy.KindOfNode & KindOfNode.KindOfProject) != 0)
        {
            MessageBox.Show(this, "AI Prompt", "This issue concern the whole project, it's recommended to generate the AI prompt per method issue. ", MessageKind.Alert);
        }
        else
        {
            currentNode = nodeBaseProxy;
            // Each menu action ticks its matching task; a value outside the five listed cases
            // falls back to Explain.
            switch (menuAction)
            {
                case MenuAction.Explain:
                    TaskExplain.IsChecked = true;
                    break;
                case MenuAction.Refactor:
                    TaskRefactor.IsChecked = true;
                    break;
                case MenuAction.ResolveIssue:
                    TaskResolveIssue.IsChecked = true;
                    break;
                case MenuAction.Document:
                    TaskDocument.IsChecked = true;
                    break;
                case MenuAction.GenerateUnitTest:
                    TaskGenerateUnitTests.IsChecked = true;
                    break;
                default:
                    TaskExplain.IsChecked = true;
                    break;
            }
            GeneratePrompt();
        }
    }

    private void IssuesButton_PointerReleased(object? sender, PointerReleasedEventArgs e)
    {
        if (currentNode != null)
        {
            // For an Id of 42 the query matches codeElement.UniqueID==42 and lists all that
            // element's issues with their declaration line and severity.
            string query = "from codeElement in CodeElements where codeElement.UniqueID==" + currentNode.Id + " from issue in codeElement.AllIssues()" + "\r\n        select new{issue,issue.SourceDecl.Line,issue.Severity}";
            IssuesGrid.FirstColumnWidth = 500;
            IssuesGrid.ResetGrouping(false, false, false);
            IssuesGrid.UpdateWithQuery(query);
            IssuesPopup.IsOpen = true;
        }
        else
        {
            // With no element chosen there is no Id to query, so only an info message is shown.
            MessageBox.Show(this, "Issues", "Please choose a method first", MessageKind.Info);
        }
    }

    private void btn_ChooseMethod(object? sender, PointerReleasedEventArgs e)
    {
        SearchPopup.IsOpen = true;
        // The search is limited to the Method level before it takes focus, so the user picks a
        // method.
        codeSearch.SetLevel("Method", true);
        codeSearch.Focus();
    }

    private void CodeSearch_NodeDoubleClicked(object? sender, NodeBaseProxy node)
    {
        SearchPopup.IsOpen = false;
        currentNode = node;
        // A node picked by search clears the previous issue, resets its line to -1 and empties the
        // prompt text, while the currently ticked task is kept.
        currentIssueLine = -1;
        currentIssue = null;
        PromptTextBlock.Text = "";
        UpdateSelectedOptionsText();
        GeneratePrompt();
    }
}
