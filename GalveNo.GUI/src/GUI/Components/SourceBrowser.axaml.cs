/*
 * Shows a source file in an AvaloniaEdit editor with C# highlighting that follows the theme, and
 * puts a badge over the editor for each issue reported in that file. BrowseSource asks the
 * platform proxy for the file's data. Its callback sets the editor text and attaches a one-shot
 * LayoutUpdated handler. Once the editor has laid out the new text, that handler builds a
 * WidgetOverlayManager over the editor and canvas, adds the sorted issue badges, fills in the
 * counter and file labels, and scrolls to a line. The Previous and Next buttons step through
 * issues using that manager, which stays null until the first file has been laid out.
 */
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Media;
using AvaloniaEdit;
using AvaloniaEdit.Highlighting;
using AvaloniaEdit.Highlighting.Xshd;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using GalveNo.API.CodeModel;
using GalveNo.API.Issue;
using GalveNo.API.Localization;
using GalveNo.CodeModel;

namespace GalveNo.GUI.Components
{
    public partial class SourceBrowser : UserControl
    {
        /// <summary>
        /// Loads the XSHD highlighting definition that matches the theme: a dark application theme
        /// gets SyntaxDark, and any other variant, or no current application at all, gets Syntax.
        /// </summary>
        public SourceBrowser()
        {
            InitializeComponent();    

            var syntax = global::Avalonia.Application.Current?.RequestedThemeVariant == global::Avalonia.Styling.ThemeVariant.Dark
                       ? CodeEditorSyntax.SyntaxDark
                       : CodeEditorSyntax.Syntax;

            using var reader = new StringReader(syntax);
            using var xmlReader = new XmlTextReader(reader);
            var definition = HighlightingLoader.Load(xmlReader, HighlightingManager.Instance);

            // Registers the definition as CSharpCustom for .cs files in the shared
            // HighlightingManager; every new SourceBrowser registers again with its own
            // definition, and the editor takes the definition object directly on the next line.
            HighlightingManager.Instance.RegisterHighlighting("CSharpCustom", new[] { ".cs" }, definition);
            this.SourceBrowserText.SyntaxHighlighting = definition;
        }

        /// <summary>
        /// Holds LayoutUpdated handlers that have been attached but have not fired yet, so the next
        /// BrowseSource call can detach them before the text changes and a stale handler cannot
        /// build overlays for a replaced file.
        /// </summary>
        readonly List<EventHandler> _layoutUpdatedHandlers = [];

        /// <summary>
        /// Does nothing until BrowseSource has finished laying out a file, because the manager is
        /// only created then.
        /// </summary>
        async void Previous_Click(object? sender, global::Avalonia.Interactivity.RoutedEventArgs e)
        {
            if (widgetOverlayManager != null)
                widgetOverlayManager.NavigatePreviousIssue();
        }

        async void Next_Click(object? sender, global::Avalonia.Interactivity.RoutedEventArgs e)
        {
            if (widgetOverlayManager != null)
                widgetOverlayManager.NavigateNextIssue();
        }            

        /// <summary>
        /// Replaces the editor text and removes the overlay widgets from the canvas, but keeps the
        /// current overlay manager, so Previous and Next still act on it.
        /// </summary>
        public void SetText(string text)
        {
            this.SourceBrowserText.Text = text;
            canvas.Children.Clear();
        }            

        WidgetOverlayManager? widgetOverlayManager;

        /// <summary>
        /// line is the line to scroll to after loading; 0 means use the line carried by the loaded
        /// file data instead.
        /// </summary>
        public void BrowseSource(NodeBaseProxy nodeBaseProxy, int line = 0)
        {
            var observerApp = CCApplication.GetInstance();
          
            // unsubscribe from previous layout update
            if (_layoutUpdatedHandlers.Count > 0)
            {
                foreach (var prev in _layoutUpdatedHandlers)
                {
                    SourceBrowserText.LayoutUpdated -= prev;
                }
            }            

            // The text is assigned at the end of this callback, after the handler is subscribed,
            // so the layout pass caused by the new text triggers the handler.
            CCApplication.GetInstance().PlatformProxy.GetSourceFileData(nodeBaseProxy.Id, SourceFileDTO =>
            {                
                // layout update after binding
                EventHandler layoutHandler = null!;

                layoutHandler = (sender, e) =>
                {                    
                    // Detaches itself first so the overlay setup runs once per loaded file and not
                    // on every later layout pass, such as scrolling or resizing.
                    SourceBrowserText.LayoutUpdated -= layoutHandler;
                    _layoutUpdatedHandlers.Remove(layoutHandler);
                    // A new manager is created for each load and replaces the one the navigation
                    // buttons use.
                    widgetOverlayManager = new WidgetOverlayManager(SourceBrowserText, canvas);
                    
                    List<int> lines = [SourceFileDTO.Line];
                    List<int> issueLines = [];
                    List<Control> ghostWidgets = [];
                    
                    var totalIssues = 0;
                    var totalNewIssues = 0;

                    foreach (var issue in SourceFileDTO.Issues)
                    {
                        var tLocal = new TextBlock()
                        {
                            VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Center,
                            FontSize = 12,                            
                        };

                        // Tag holds the issue line as a boxed int, which the sort below casts
                        // back; new issues get a red border and tint, and all others get orange.
                        var issueContainerBorder = new Border()
                        {
                            Tag = issue.Line,
                            BorderBrush = issue.WasAdded ? SolidColorBrush.Parse("#EC5E69") : global::Avalonia.Media.Brushes.Orange,
                            Background = issue.WasAdded ? SolidColorBrush.Parse("#25EC5E69") : SolidColorBrush.Parse("#25F4BF75"),
                            BorderThickness = new global::Avalonia.Thickness(1),
                            CornerRadius = new global::Avalonia.CornerRadius(4),
                            Padding = new global::Avalonia.Thickness(6, 2),
                            Margin = new global::Avalonia.Thickness(5, 2, 5, 6),
                            Child = tLocal,
                        };

                        // Builds the badge text: for example, an added issue with severity Error
                        // reads NEW ERROR, followed by the issue name looked up in the file's
                        // resources.
                        var newIssuePrefix = issue.WasAdded ? "NEW " : "";
                        
                        tLocal.Inlines.Add(new Run(newIssuePrefix + issue.Severity.ToString().ToUpper() + " ")
                        {                            
                            Foreground = Brushes.White,
                            FontWeight = global::Avalonia.Media.FontWeight.Bold,                            
                            Background = new SolidColorBrush(Color.Parse("#EC5E69"), 1) { Opacity = 1 },
                        });

                        tLocal.Inlines.Add(new Run(" " +SourceFileDTO.Resources.GetStringById(issue.NameId) + " ")
                        {
                            Foreground = Brushes.White,                           
                            Background = new SolidColorBrush(Color.Parse("#1E1E1E"), 1) { Opacity = 1 },
                        });

                        totalIssues++;
                        if (issue.WasAdded)
                            totalNewIssues++;

                        ghostWidgets.Add(issueContainerBorder);
                        issueLines.Add(issue.Line);
                    }

                    ghostWidgets.Sort((Control x, Control y) =>
                    {
                        int lineCompare = ((int)x.Tag!).CompareTo((int)y.Tag!);
                        if (lineCompare != 0)
                        {
                            return lineCompare;
                        }                        
                        else if (x is Border && y is TextBlock)
                        {                            
                            return -1;
                        }
                        else if (x is TextBlock && y is Border)
                        {
                            return 1;
                        }                       

                        return 0;
                    });

                    widgetOverlayManager.AddWidgets(ghostWidgets);

                    // Each header label is cleared before its runs are added, so repeated loads do
                    // not add to the previous file's text; with 3 issues, 1 of them added, the
                    // labels read 3 Issues and 1 New Issues.
                    this.Issues.Inlines.Clear();
                    this.Issues.Inlines.Add(new Run(" " + totalIssues.ToString() + " ")
                    {
                        Foreground = Brushes.White,
                        Background = Brushes.Gray,
                    });
                    this.Issues.Inlines.Add(new Run(" " + Localization.Loc("Issues") + " ")
                    {
                        Foreground = Brushes.White,
                        Background = new SolidColorBrush(Color.Parse("#EC5E69"), 1) { Opacity = 1 }
                    });

                    this.NewIssues.Inlines.Clear();
                    this.NewIssues.Inlines.Add(new Run(" " + totalNewIssues.ToString() + " ")
                    {
                        Foreground = Brushes.White,
                        Background = Brushes.Gray,
                    });

                    this.NewIssues.Inlines.Add(new Run(" " + Localization.Loc("New Issues") + " ")
                    {
                        Foreground = Brushes.White,
                        Background = new SolidColorBrush(Color.Parse("#EC5E69"), 1) { Opacity = 1 }
                    });

                    this.FileName.Inlines.Clear();
                    this.FileName.Inlines.Add(new Run(Localization.Loc("File:") + " "));
                    this.FileName.Inlines.Add(new Run(Path.GetFileName(SourceFileDTO.FilePath)) { FontWeight = global::Avalonia.Media.FontWeight.Bold });

                    this.FilePath.Inlines.Clear();
                    this.FilePath.Inlines.Add(new Run(Localization.Loc("File Path:") + " "));
                    this.FilePath.Inlines.Add(new Run(SourceFileDTO.FilePath) { FontWeight = global::Avalonia.Media.FontWeight.Bold });

                    // issueLines keeps the order in which the issues arrived, not the sorted order
                    // of the badges.
                    widgetOverlayManager.InitIssues(issueLines);

                    if (line != 0)
                        widgetOverlayManager.JumpToLine(line);
                    else
                        widgetOverlayManager.JumpToLine(SourceFileDTO.Line);
                };

                // bind content and subscribe to layout update
                SourceBrowserText.LayoutUpdated += layoutHandler;
                _layoutUpdatedHandlers.Add(layoutHandler);
                this.SourceBrowserText.Text = SourceFileDTO.Content;
            });            
        }

        void Webview_Navigated(string url, string frameName)
        {
            
        }
    }
}
