/*
 * Shows one rule's details. InitDescription writes bold labels with the rule's name, category,
 * severity, violation count and optional description into the Description text. It also embeds an
 * "Edit Rule" button that asks the MainView given to the constructor to open that rule's
 * configuration. The constructor also hooks pointer presses on the grid's tree view.
 */
using System.Collections.Generic;
using System.Runtime.Versioning;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using LiveChartsCore;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView;
using GalveNo.API;
using GalveNo.API.CodeModel;
using GalveNo.API.Issue;
using GalveNo.CodeModel;
using GalveNo.Helpers;

namespace GalveNo.GUI.Components
{
    public partial class RuleResult : UserControl
    {
        /// <summary>
        /// Set in the constructor so that buttons built later by GetRuleLink can forward edit
        /// requests to it.
        /// </summary>
        MainView m_MainView;
        public RuleResult(MainView mainView)
        {
            InitializeComponent();
            // Tunnel routing runs this handler as the press travels down toward the grid's cells,
            // before the cells handle it.
            dataGrid.treeDataGrid.AddHandler(InputElement.PointerPressedEvent, DataGrid_PointerPressed, RoutingStrategies.Tunnel);
            m_MainView = mainView;
        }

        private void DataGrid_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            string uri = "";
            int pos = 0;
            var app = CCApplication.GetInstance();
            // uri and pos are passed by reference so the call can write the pressed item's
            // location into them.
            dataGrid.GetSelectedItemPosition(e, ref uri, ref pos);
        }

        private void InitSourceBrowser(IXIssue issue)
        {
            SourceFileBrowser.SetText($"Click on a code element to explore its source code, its tags, metrics and issues.");
        }

        /// <summary>
        /// Returns a one-item list so InitDescription can append it with AddRange. The button sits
        /// in an InlineUIContainer because inline text holds controls only through such a
        /// container.
        /// </summary>
        private List<Avalonia.Controls.Documents.Inline> GetRuleLink(string rule)
        {
            var links = new List<Avalonia.Controls.Documents.Inline>();
            
            // The null background and border make the button read as an italic blue link. The left
            // padding of 5 keeps it clear of the rule name.
            var button = new Button
            {
                Content = "Edit Rule",
                Background = null,
                BorderBrush = null,
                Padding = new Thickness(5, 0, 0, 0),
                Cursor = new Cursor(StandardCursorType.Hand),
                Foreground = ColorsManager.CornflowerBlue,
                FontStyle = Avalonia.Media.FontStyle.Italic
            };

            // The lambda captures rule, so each button opens the rule it was built for.
            button.Click += (sender, args) => { m_MainView.ShowRuleConfig( rule ); };

            var container = new InlineUIContainer
            {
                Child = button
            };

            links.Add(container);
            return links;
        }
        private void InitDescription(IXRule rule)
        {
            // Clearing first lets the same control show another rule without keeping the old text.
            Description.Inlines.Clear();
            Description.Inlines.Add( new Run("Rule Name: ") { FontWeight = FontWeight.Bold });
            Description.Inlines.Add(new Run(rule.Name) );
            Description.Inlines.Add(new Run(" "));
            Description.Inlines.AddRange( GetRuleLink(rule.Name));
            Description.Inlines.Add(new LineBreak());
            Description.Inlines.Add(new Run("Rule Category: ") { FontWeight = FontWeight.Bold });
            Description.Inlines.Add(new Run(rule.Category));
            Description.Inlines.Add(new LineBreak());
            Description.Inlines.Add(new Run("Rule Severity: ") { FontWeight = FontWeight.Bold });
            Description.Inlines.Add(new Run(rule.Severity.ToString()));
            Description.Inlines.Add(new LineBreak());
            Description.Inlines.Add(new Run("Rule Violations: ") { FontWeight = FontWeight.Bold });
            // Counts the entries in rule.Issues, so three issues display "3".
            Description.Inlines.Add(new Run(rule.Issues.Count.ToString()));
            // The description line and its label are added only when the description is not the
            // empty string.
            if (rule.Description != "")
            {
                Description.Inlines.Add(new LineBreak());
                Description.Inlines.Add(new Run("Rule Description: ") { FontWeight = FontWeight.Bold });
                Description.Inlines.Add(new Run(rule.Description));
            }
        }

        public List<NodeBaseProxy> GetMostUsedElements(IXRule rule)
        {
            return new List<NodeBaseProxy>();
        }
    }

}
