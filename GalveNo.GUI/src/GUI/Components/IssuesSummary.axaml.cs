/*
 * Shows the code issues of one selected element in three grids: all of its issues, the ones that
 * were added, and the ones that were fixed. Each grid gets a text query filtered on the element's
 * id. The constructor that takes a MainView also passes that view to each grid. PopulateIssues
 * sets each grid's first-column width and grouping before sending its query.
 */
using Avalonia.Controls;
using System;
using GalveNo.GUI;
using GalveNo.API.CodeModel;

namespace GalveNo.GUI.Components;

public partial class IssuesSummary : UserControl
{
    /// <summary>
    /// Hides the metric columns only; the grids are not given a MainView here.
    /// </summary>
    public IssuesSummary()
    {
        InitializeComponent();

        IssuesGrid.HideMetrics();
        newdataGrid.HideMetrics();
        fixeddataGrid.HideMetrics();
    }

    private MainView m_mainView;

    /// <summary>
    /// Stores the view and hands it to all three grids, after hiding their metric columns.
    /// </summary>
    public IssuesSummary(MainView mainView)
    {
        InitializeComponent();
        m_mainView = mainView;

        IssuesGrid.HideMetrics();
        IssuesGrid.InitMainWindow(mainView);
        newdataGrid.HideMetrics();
        newdataGrid.InitMainWindow(mainView);
        fixeddataGrid.HideMetrics();
        fixeddataGrid.InitMainWindow(mainView);
    }

    public void PopulateIssues(NodeBaseProxy nodeBase, bool hasissues, bool hasNewissues, bool hasFixedIssues)
    {
        // IssuesGrid is re-queried for every selected element.
        { 
        // Matches the element by UniqueID and yields one row per issue, paired with its Severity.
        String query = "from codeElement in CodeElements where codeElement.UniqueID==" + nodeBase.Id + " from issue in codeElement.AllIssues()" +
        "\r\n        select new{issue,issue.Severity}";
            IssuesGrid.FirstColumnWidth = 500;
        IssuesGrid.ResetGrouping(false, false, false);
        IssuesGrid.UpdateWithQuery(query);
        }

        // Both side grids are shown whenever either flag is set, and both are re-queried for the
        // selected element.
        if (!hasNewissues && !hasFixedIssues)
        {
            newGrid.IsVisible = false;
            fixedGrid.IsVisible = false;
        }
        else
        {
            newGrid.IsVisible = true;
            fixedGrid.IsVisible = true;
            {
                // Filters the element's current issues down to those where WasAdded() holds.
                string Newquery = "from codeElement in CodeElements where codeElement.UniqueID==" + nodeBase.Id + " from issue in codeElement.AllIssues() where issue.WasAdded()" +
                "\r\n        select new{issue,issue.Severity}";
                newdataGrid.FirstColumnWidth = 500;
                newdataGrid.ResetGrouping(false, false, false);
                newdataGrid.UpdateWithQuery(Newquery);
            }
            {
                // Fixed issues are read from the older version, so the OlderVersion() null test
                // keeps an element with no older version from being queried and gives an empty
                // grid.
                string Fixedquery = "from codeElement in CodeElements where codeElement.UniqueID==" + nodeBase.Id + "&& codeElement.OlderVersion()!=null from issue in codeElement.OlderVersion().AllIssues() where issue.WasFixed()" +
                "\r\n        select new{issue,issue.Severity}";
                fixeddataGrid.FirstColumnWidth = 500;
                fixeddataGrid.ResetGrouping(false, false, false);
                fixeddataGrid.UpdateWithQuery(Fixedquery);
            }
        }
    }
}
