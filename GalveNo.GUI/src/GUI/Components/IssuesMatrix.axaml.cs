/*
 * Builds the inline content for cells of an issue matrix. Each cell shows the current issue count
 * as a borderless button. When the count rose against an older count, the cell also gets a spacer,
 * the diff images from DiffHelper and a red bold link. Clicking that link asks the parent MainView
 * to select a query named after the severity.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using System.Collections.Generic;
using GalveNo.CodeModel;
using Issue = GalveNo.API.Issue;
using Avalonia.Controls.Documents;
using GalveNo.Helpers;
using Avalonia.Media;
using Avalonia.Interactivity;
using GalveNo.API;

namespace GalveNo.GUI.Components
{
    /// <summary>
    /// Interaction logic for IssuesMatrix.axaml
    /// </summary>
    public partial class IssuesMatrix : UserControl
    {
        /// <summary>
        /// Parent view passed to the constructor; link clicks built in GetDiffQueryLink call
        /// SelectQuery on it.
        /// </summary>
        private MainView m_MainWindow;

        public IssuesMatrix(MainView parentWindow)
        {
            InitializeComponent();

            m_MainWindow = parentWindow;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so any other text falls through to Low. For
        /// example, "Medium" gives Medium, but "medium" or "Urgent" gives Low.
        /// </summary>
        private Issue.Severity GetSeverity(string severity)
        {
            if (severity == "Critical")
                return Issue.Severity.Critical;
            if (severity == "High")
                return Issue.Severity.High;
            if (severity == "Medium")
                return Issue.Severity.Medium;
            return Issue.Severity.Low;
        }

        /// <summary>
        /// The button has no border, background or padding, so it reads as plain text among the
        /// other inlines. The InlineUIContainer is what lets a control sit beside Run elements.
        /// </summary>
        private Inline GetDiffQueryLink(string groupName, string query, string value)
        {
            Button clickableButton = new Button()
            {
                Content = value,
                Background = null,
                BorderBrush = null,
                Padding = new Avalonia.Thickness(0),
                Cursor = new Avalonia.Input.Cursor(Avalonia.Input.StandardCursorType.Hand),
                Foreground = Brushes.Red,
            };

            TextBlock textBlock = new TextBlock()
            {
                Text = value,
                Background = null,
                FontWeight = Avalonia.Media.FontWeight.Bold,
                Padding = new Avalonia.Thickness(0),
                Cursor = new Avalonia.Input.Cursor(Avalonia.Input.StandardCursorType.Hand),
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center,
                Foreground = Brushes.Red
            };

            clickableButton.Click += (object sender, RoutedEventArgs args) =>
            {
                var tag = clickableButton.Tag;
                m_MainWindow.SelectQuery(query);
            };

            // This replaces the plain string content set in the initializer, so the bold red
            // TextBlock is what actually shows.
            clickableButton.Content = textBlock;
            var inlineControl = new InlineUIContainer() { Child = clickableButton };

            return inlineControl;
        }

        /// <summary>
        /// diff is the rise from oldNbIssues. For example, 7 against 4 gives 3, so the cell is the
        /// button "7", two spaces, the "upko" image inlines and a link "3".
        /// </summary>
        private List<Inline> GetIssuesWithDiff(string category, string severityLabel, int nbIssues, int oldNbIssues)
        {
            List<Inline> list = new List<Inline>();

            CCApplication galveNoCode = CCApplication.GetInstance();

            Issue.Severity severity = GetSeverity(severityLabel);
            int diff = nbIssues - oldNbIssues;

            Button clickableButton = new Button()
            {
                Content = nbIssues.ToString(),
                Background = null,
                BorderBrush = null,
                Padding = new Avalonia.Thickness(0),
                Cursor = new Avalonia.Input.Cursor(Avalonia.Input.StandardCursorType.Hand),
            };

            clickableButton.Click += (object sender, RoutedEventArgs args) =>
            {
            };

            InlineUIContainer inlineControl = new InlineUIContainer() { Child = clickableButton };
            list.Add(inlineControl);

            // Only rises get annotated; an equal or lower count leaves the count button alone.
            if (diff > 0)
            {
                // Display a space
                list.Add(new Run("  "));

                list.AddRange(DiffHelper.GetDiffImage("upko"));

                // The query name is built from the raw label, so "High" selects "Added High
                // Issues".
                var addedIssuesLink = GetDiffQueryLink(category, "Added " + severityLabel + " Issues", diff.ToString());
                list.Add(addedIssuesLink);
            }

            return list;
        }

        /// <summary>
        /// The descendant search only sees controls already in the logical tree, so call this after
        /// the content is built.
        /// </summary>
        public void Init()
        {
            var galveNoCode = GalveNo.CodeModel.CCApplication.GetInstance();
            var textBlocks = ControlsHelper.FindLogicalDescendants<TextBlock>(this);
        }
    }
}
