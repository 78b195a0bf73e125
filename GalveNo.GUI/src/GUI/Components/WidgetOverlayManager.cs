/*
 * Keeps widget controls on a canvas laid over a text editor, lined up with document lines, by
 * inserting an empty placeholder line for each widget and tracking those lines. AddWidgets inserts
 * the placeholders and stores each widget's placeholder line in its Tag. PositionWidget converts
 * that line into a canvas offset. A vertical scroll-bar hook repositions all widgets on every
 * scroll. Reset deletes the placeholders, and JumpToLine with the issue navigation maps original
 * line numbers past them.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Threading;
using Avalonia.VisualTree;
using AvaloniaEdit;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GalveNo.GUI.Components
{
    public class WidgetOverlayManager
    {
        private readonly TextEditor _editor;
        private readonly Canvas _widgetCanvas;
        /// <summary>
        /// Placeholder line numbers currently positioned; rebuilt by UpdateWidgetPositions and used
        /// by Reset and JumpToLine.
        /// </summary>
        HashSet<int> lines = new HashSet<int>();
        private List<int> m_IssuesLines = new List<int>();
        /// <summary>
        /// Index of the next issue NavigateNextIssue will show; the issue on screen is at
        /// currentIssue - 1.
        /// </summary>
        private int currentIssue = 0;
        public WidgetOverlayManager(TextEditor editor, Canvas widgetCanvas)
        {
            _editor = editor;
            _widgetCanvas = widgetCanvas;
            _widgetCanvas.Children.Clear();
            AttachScrollSync();
        }

        public void InitIssues(List<int> issuesLines)
        {
            // The list reference is stored without copying, and currentIssue restarts at 0.
            m_IssuesLines = issuesLines;
            currentIssue = 0;
        }
        public void NavigateNextIssue()
        {
            // At the end of the list this does nothing; it does not wrap around.
            if (currentIssue < m_IssuesLines.Count)
            {
                JumpToLine(m_IssuesLines[currentIssue]);
                currentIssue++;
            }
        }
        public void NavigatePreviousIssue() 
        {
            // Requires at least two issues shown so far; e.g. after showing indexes 0, 1 and 2,
            // currentIssue is 3 and this jumps to index 1.
            if (currentIssue > 1)
            {
                // The issue shown is at currentIssue - 1, so this goes to the issue before it.
                currentIssue--;
                JumpToLine(m_IssuesLines[currentIssue - 1]);
                
            }
        }
        public void Reset()
        {
            _widgetCanvas.Children.Clear();
            var document = _editor.Document;
            // Deleting from the highest line down keeps the lower line numbers valid while lines
            // are removed; TotalLength also removes each line's delimiter.
            foreach (int line in lines.OrderByDescending(l => l)) 
            {
               var current = document.GetLineByNumber(line);
               _editor.Document.Replace(current.Offset, current.TotalLength, string.Empty);

            }
            lines.Clear();
        }
        public void AddWidgets(List<Control> widgets)
        {
            var doc = _editor.Document;
            int offset = 0;
            lines.Clear();
            for (int i = 0; i < widgets.Count; i++)
            {
                var widget = widgets[i];
                _widgetCanvas.Children.Add(widget);
                int currentLine = (int)widget.Tag;
                if (currentLine >= 1 && currentLine + offset <= doc.LineCount)
                {

                    // Insert empty placeholder line
                    int insertLine = currentLine + offset-1;
                    // A widget on line 1 with no earlier inserts would give line 0, which is not a
                    // valid line. Its placeholder is inserted at the document start instead.
                    bool atStart = insertLine == 0;
                    if (insertLine == 0) 
                    {
                        insertLine = 1;
                    }
                    var placeholderInsertLine = doc.GetLineByNumber(insertLine);
                    doc.Insert(atStart ? 0 : placeholderInsertLine.EndOffset, "\n");
                    offset++;
                }
                else 
                {
                    System.Console.Write(""); 
                }
                // Without a placeholder, Tag is still set to currentLine + offset - 1 and the
                // widget is positioned there.
                widget.Tag = currentLine + offset-1;
                PositionWidget((currentLine + offset-1), widget);
            }
        }

        /// <summary>
        /// Searches the editor's visual tree only once, at construction; if no vertical ScrollBar
        /// is found, no handler is attached.
        /// </summary>
        private void AttachScrollSync()
        {
            // Access the internal vertical ScrollBar
            var scrollBar = _editor.GetVisualDescendants()
                .OfType<ScrollBar>()
                .FirstOrDefault(sb => sb.Orientation == Avalonia.Layout.Orientation.Vertical);

            if (scrollBar != null)
            {
                scrollBar.PropertyChanged += (sender, args) =>
                {
                    if (args.Property.Name == "Value")
                    {
                        UpdateWidgetPositions();
                    }
                };
            }
        }
        private void PositionWidget(int lineNumber, Control widget)
        {
            if (lineNumber >= 1 && lineNumber <= _editor.Document.LineCount)
            {
                var line = _editor.Document.GetLineByNumber(lineNumber);
                double yPosition = _editor.TextArea.TextView.GetVisualTopByDocumentLine(line.LineNumber);
                Canvas.SetLeft(widget, 0);
                // A widget whose line is at or above the top of the viewport is moved to -100, off
                // the visible canvas.
                if (yPosition > _editor.VerticalOffset)
                    Canvas.SetTop(widget, yPosition - _editor.VerticalOffset);
                else 
                    Canvas.SetTop(widget, -100);
                lines.Add(lineNumber);
            }
        }
      
        private void UpdateWidgetPositions()
        {
            lines.Clear();
            foreach (var child in _widgetCanvas.Children)
            {
                if (child is Control widget && widget.Tag is int lineNumber)
                {
                    PositionWidget(lineNumber, widget);
                }
            }
        }

        public void JumpToLine(int lineNumber)
        {
            int offsetCount = lines.Where(l => l < lineNumber).Count();
            lineNumber = lineNumber + offsetCount;
            if (lineNumber < 1 || lineNumber > _editor.Document.LineCount) return;
            
            _editor.ScrollTo(lineNumber, 0); // Scroll to the leftmost position
            _editor.TextArea.Caret.Line = lineNumber;
            _editor.TextArea.Caret.BringCaretToView();
        }
    }
}
