/*
 * Hosts the AvaloniaEdit editor used to write queries, and links it to the platform proxy for
 * running queries and fetching completions. The constructor loads a highlighting definition that
 * matches the dark or light theme and wires the text and key events. After each text input, the
 * whole text and the caret offset are sent to GenerateCompletionItems, and any suggestions open a
 * styled completion window anchored at the identifier before the caret. RecompileQuery and
 * HandleErrors pass results and errors on to the owning CodeQuery, so m_parentCodeQuery must be
 * assigned before either runs. The file also holds an error overlay builder and a string-only
 * Python re-indenting helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia;
using Avalonia.Input;
using AvaloniaEdit.CodeCompletion;
using AvaloniaEdit.Highlighting;
using AvaloniaEdit.Highlighting.Xshd;
using Avalonia.Automation;
using Avalonia.Layout;
using Avalonia.Rendering;
using Avalonia.Styling;
using Newtonsoft.Json;
using AvaloniaEdit;
using Avalonia.Controls.Chrome;
using Avalonia.Threading;
using Newtonsoft.Json.Linq;
using GalveNo.CodeModel;
using System.IO;
using GalveNo.API.Query;

namespace GalveNo.GUI.Components;

public partial class CodeEditor : UserControl
{
    /// <summary>
    /// Created by HighlightError and cleared by every key press, so it stays null until an error
    /// overlay has been built.
    /// </summary>
    private WidgetOverlayManager widgetOverlayManager;
    /// <summary>
    /// The owning query view; results and errors are passed on to it, and it is dereferenced
    /// without a null check.
    /// </summary>
    public CodeQuery m_parentCodeQuery;
    /// <summary>
    /// Holds the completion popup that is open now, or null; the Closed handler set in
    /// OnTextEntered clears it.
    /// </summary>
    private CompletionWindow completionWindow;

    public string Text
    {
        get => QueryCodeEditor.Text;
        set
        {
            QueryCodeEditor.Text = value;
            // Setting text keeps the old scroll position, so the view is moved back to the start
            // of the new text.
            QueryCodeEditor.ScrollToHome(); // Ensure view starts at the top
        }
    }

    public CodeEditor()
    {
        InitializeComponent();

        // Without a current Application the light definition is chosen, because the
        // null-conditional comparison is then false.
        var syntax = Application.Current?.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark
            ? CodeEditorSyntax.SyntaxDark
            : CodeEditorSyntax.Syntax;

        using (var stringReader = new StringReader(syntax))
        using (var xmlReader = new XmlTextReader(stringReader))
        {
            // The definition is built from an XSHD string held in memory, with the global manager
            // used to resolve any references to other definitions.
            var syntaxDefinition = HighlightingLoader.Load(xmlReader, HighlightingManager.Instance);

            // Registering under a fixed name inside the constructor means each new CodeEditor
            // registers the same name and extension again.
            HighlightingManager.Instance.RegisterHighlighting("CSharpCustom",
                new[] { ".cs" }, syntaxDefinition);

            QueryCodeEditor.SyntaxHighlighting = syntaxDefinition;
            // Set the text selection color
            QueryCodeEditor.TextArea.SelectionBrush = new SolidColorBrush(Color.FromRgb(33, 150, 243), 1);
            // TextEntering runs before the typed character is inserted and TextEntered runs after
            // it, so completion can commit the selection first and then ask for new suggestions.
            QueryCodeEditor.TextArea.TextEntering += OnTextEntering;
            QueryCodeEditor.TextArea.TextEntered += OnTextEntered;
            QueryCodeEditor.TextArea.TextView.Margin = new Thickness(5);
            QueryCodeEditor.KeyDown += QueryCodeEditor_KeyDown;
        }
    }

    public void RecompileQuery()
    {
        CCApplication app = CCApplication.GetInstance();

        // Used when no main view is attached; otherwise the project parser settings give the page
        // size.
        int rowsPerPage = 100;

        if (m_parentCodeQuery.m_mainView != null)
            rowsPerPage = m_parentCodeQuery.m_mainView.ConfigSettings.ProjectParserSettings.RowsPerPage;

        // The query runs over the "Solution" scope from the current editor text, and the callback
        // sends the outcome to the parent view.
        app.PlatformProxy.ExecuteQuery(Text,
            "Solution",
            1,
            -1,
            rowsPerPage,
            true,
            global::GalveNo.API.Query.GroupingMode.Default,
            (CCQueryResult result) =>
        {
            // A non-null Errors list counts as failure even when it is empty, so the data grid is
            // only updated when Errors is null.
            if (result.Errors != null)
                m_parentCodeQuery.HandleErrors(result.Errors);
            else
                m_parentCodeQuery.UpdateDataGrid(result);
        });
    }
        
    /// <summary>
    /// Any key removes the current error overlay, as the text it marks may be about to change.
    /// </summary>
    private void QueryCodeEditor_KeyDown(object? sender, Avalonia.Input.KeyEventArgs e)
    {
        // Remove the underline when any other key is pressed
        if (widgetOverlayManager != null)
            widgetOverlayManager.Reset();
    }

    private void OnTextEntering(object? sender, TextInputEventArgs e)
    {
        // This only acts while a completion window is open. A typed '.', '(' or space first
        // commits the chosen entry and then falls through, so the character is still inserted.
        if (e.Text.Length > 0 && completionWindow != null)
        {
            // Whenever a non-letter is typed while the completion window is open,
            // insert the currently selected element.
            if (!char.IsLetterOrDigit(e.Text[0]))
            {
                // Do not set e.Handled=true.
                // We still want to insert the character that was typed.
                completionWindow.CompletionList.RequestInsertion(e);
            }
        }
    }
        
    /// <summary>
    /// Assumes the character just before the caret is the dot. For "abc." with the caret at 4,
    /// scanning starts at 2, walks back to -1, start becomes 0 and the length is 4-1-0 = 3, giving
    /// "abc".
    /// </summary>
    private string GetCurrentWordBeforeDot()
    {
        var offset = QueryCodeEditor.TextArea.Caret.Offset;
        var document = QueryCodeEditor.Document;

        // Move back from the current offset to find the start of the word
        int start = offset - 2;
        while (start >= 0 && IsPartOfWord(document.GetCharAt(start)))
        {
            start--;
        }
        // The loop stops one place before the word, or at -1, so this step moves to its first
        // character.
        start++; // Move start to the beginning of the word

        // Get the length of the word before the dot
        int length = offset - 1 - start;

        // With no word before the dot, or a caret at offset 0 or 1, the length is zero or negative
        // and an empty string is returned.
        return length > 0 ? document.GetText(start, length) : string.Empty;
    }

    bool IsPartOfWord(char c)
    {
        // Define what constitutes a part of a word (e.g., letters, digits, etc.)
        return char.IsLetterOrDigit(c) || c == '_';
    }

    /// <summary>
    /// Each name becomes an entry with an empty description; entries are appended after any data
    /// already in the list.
    /// </summary>
    private void SetCompletionData(CompletionWindow completionWindow, IList<string> items)
    {
        var data = completionWindow.CompletionList.CompletionData;
        foreach (var name in items)
        {
            data.Add(new LorvoraCompletionData(name, ""));
        }
    }

    /// <summary>
    /// A fixed list of top-level collection names, each shown with a description of whether
    /// third-party code is included.
    /// </summary>
    private void SetCompletionDataForType(CompletionWindow completionWindow)
    {
        var data = completionWindow.CompletionList.CompletionData;

        data.Add(new LorvoraCompletionData("Fields", "All fields of the application, including the third party fields"));
        data.Add(new LorvoraCompletionData("Methods", "All methods of the application, including the third party methods"));
        data.Add(new LorvoraCompletionData("Namespaces", "All namespaces of the application, including the third party namespaces"));
        data.Add(new LorvoraCompletionData("MyFields", "All fields of the application, the third party fields are excluded."));
        data.Add(new LorvoraCompletionData("MyMethods", "Only the methods of the application, the third party methods are  not included"));
        data.Add(new LorvoraCompletionData("MyNamespaces", "Only the namesapces of the application, the third party namespaces are  not included"));
        data.Add(new LorvoraCompletionData("MyProjects", "All projects of the application, the third party projects are excluded"));
        data.Add(new LorvoraCompletionData("MyTypes", "All types of the application, the third party types are excluded."));
        data.Add(new LorvoraCompletionData("Projects", "All projects of the application, including the third party projects"));
        data.Add(new LorvoraCompletionData("Types", "All types of the application, including the third party types"));
    }

    /// <summary>
    /// Walks back from the caret over letters, digits and underscores. For "x.Fie" with the caret
    /// at 5 it stops on '.' at 1 and returns 2, so the completion replaces "Fie".
    /// </summary>
    private int GetCompletionStartOffset(TextEditor editor, int caretOffset)
    {
        string text = editor.Text.Substring(0, caretOffset);
        int start = text.Length - 1;

        while (start >= 0 && (char.IsLetterOrDigit(text[start]) || text[start] == '_'))
            start--;

        return start + 1; // Adjust to be the start of the identifier
    }

    private void OnTextEntered(object? sender, TextInputEventArgs e)
    {
        CCApplication app = CCApplication.GetInstance();
        // The proxy receives the full text and caret and returns its items through the callback,
        // where the popup is rebuilt.
        app.PlatformProxy.GenerateCompletionItems(QueryCodeEditor.Text, QueryCodeEditor.CaretOffset, (List<string> items) =>
        {
            // A lone "No suggestions" entry from the proxy is treated as no results, so no window
            // is opened.
            if (items.Count > 0 && items[0] != "No suggestions")
            {              
                var completionOffset = GetCompletionStartOffset(QueryCodeEditor, QueryCodeEditor.CaretOffset);
                string wordBeforeDot = GetCurrentWordBeforeDot();

                // Any window still open is closed first, so only one popup is open at a time.
                completionWindow?.Close();
                completionWindow = new CompletionWindow(QueryCodeEditor.TextArea);
                // Setting the start to the beginning of the partial identifier makes an inserted
                // entry replace what was already typed rather than add to it.
                completionWindow.StartOffset = completionOffset;
                completionWindow.CompletionList.Foreground = new SolidColorBrush(Colors.Black, 1);
                completionWindow.CompletionList.FontFamily = "Arial";
                completionWindow.CompletionList.FontSize = 12;
                completionWindow.CompletionList.MaxHeight = 250;
                completionWindow.CompletionList.Background = new SolidColorBrush(Colors.White, 1);
                completionWindow.CompletionList.BorderBrush = new SolidColorBrush(Colors.Black, 1); // Set the border color to black
                completionWindow.CompletionList.BorderThickness = new Thickness(1); // Set the border thickness

                // Now modify the list items within the completion list
                // Using styles in Avalonia
                var style = new Style(x => x.OfType<ListBox>());
                style.Setters.Add(new Setter(ListBox.BackgroundProperty, Brushes.White));
                style.Setters.Add(new Setter(ListBox.ForegroundProperty, Brushes.Black));
                style.Setters.Add(new Setter(ListBox.BorderBrushProperty, Brushes.Black));
                style.Setters.Add(new Setter(ListBox.BorderThicknessProperty, new Thickness(1)));
                style.Setters.Add(new Setter(ListBox.PaddingProperty, new Thickness(2)));
                completionWindow.CompletionList.Styles.Add(style);

                var itemStyle = new Style(x => x.OfType<ListBoxItem>());
                itemStyle.Setters.Add(new Setter(ListBoxItem.BackgroundProperty, Brushes.White));
                itemStyle.Setters.Add(new Setter(ListBoxItem.ForegroundProperty, Brushes.Black));
                itemStyle.Setters.Add(new Setter(ListBoxItem.BorderThicknessProperty, new Thickness(1)));
                completionWindow.CompletionList.Styles.Add(itemStyle);

                SetCompletionData(completionWindow, items);

                completionWindow.Show();

                // The Closed handler clears the field only if it still points at this window.
                // Without that check, closing an older window after a newer one opened would null
                // out the newer one.
                var shownWindow = completionWindow;
                completionWindow.Closed += (a, b) =>
                {
                    if (completionWindow == shownWindow)
                        completionWindow = null;
                };
            }

            // This is set inside the proxy callback, after the event has been raised, rather than
            // during the handler itself.
            e.Handled = true;
        });
    }

    public void SetReadOnly(bool readOnly)
    {
        // Set the editor to ReadOnly mode
        QueryCodeEditor.IsReadOnly = readOnly;
    }

    /// <summary>
    /// Only the caret view moves; the column is used for scrolling and the message is not shown
    /// here.
    /// </summary>
    public void HandleCompilationError(int line, int column, string error)
    {
        // Scrolling to a line outside the document can throw, so the exception is logged to the
        // console instead of escaping to callers.
        try
        {
            // Move the caret to the error line and column
            QueryCodeEditor.ScrollTo(line, column);
        }
        catch (Exception e)
        {
            Console.WriteLine("Exception while handling error: " + e.Message);
        }
    }

    private void HighlightError(int line, int column, string codeSnippet)
    {
        // A new manager is made on each call, replacing any earlier overlay held in the field.
        widgetOverlayManager = new WidgetOverlayManager(QueryCodeEditor, canvas);

        var widgets = new List<Control>();

        // create background element for ToolTip widget

        var textBlock = new TextBlock();
        // The line number is stored in Tag so the overlay manager can link the widget to its line.
        var border = new Border
        {
            Tag = line,
            BorderThickness = new Thickness(1),
            BorderBrush = Brushes.LightGray,
            Child = textBlock,
            Margin = new Thickness(3),
        };

        
        // create ToolTip widget
        widgets.Add(border);

        var textAreaPrefix = textBlock.Inlines;
        var run = new Run(" Error ")
        {
            Foreground = Brushes.White,
            Background = new SolidColorBrush(Color.Parse("#EC5E69"))
        };
        textAreaPrefix.Add(run);

        var textAreaPrefix1 = textBlock.Inlines;
        // The snippet is padded with spaces so it does not sit tight against the red " Error "
        // label in the same TextBlock.
        var run1 = new Run(" " + codeSnippet + " ")
        {
            Foreground = Brushes.Black,
            Background = new SolidColorBrush(Color.Parse("#fff5f5"))
        };
        textAreaPrefix1.Add(run1);

        // add widgets to Overlay
        widgetOverlayManager.AddWidgets(widgets);
    }

    /// <summary>
    /// Re-indents lines from a block-start keyword list and a stack of indent widths. For "def
    /// f():" followed by "    return 1", the first line is written at 0 and pushes 4, and the
    /// second has 4 spaces, which is not less than 4, so it is written at 4.
    /// </summary>
    public string AutoCorrectPythonIndentation(string script, int spacesPerIndent = 4)
    {
        // Splitting on either character alone keeps empty entries, and these pass through
        // unchanged as blank lines.
        var lines = script.Split(new[] { '\r', '\n' }, StringSplitOptions.None);
        var indentationStack = new Stack<int>();
        // The stack always holds the base 0, so Peek is valid throughout the loop.
        indentationStack.Push(0); // Base level of indentation

        List<string> correctedLines = new List<string>();

        int currentIndentation = 0;

        foreach (var lineWithoutNewLine in lines)
        {
            var line = lineWithoutNewLine;
            // Check for comments and handle them separately

            var trimmedLine = line.TrimEnd();

            // Blank and '#' comment lines are copied as they are and change no indentation state.
            if (string.IsNullOrWhiteSpace(trimmedLine) || trimmedLine.TrimStart().StartsWith("#"))
            {
                correctedLines.Add(line);
                continue;
            }

            // Calculate current indentation level
            int indentation = line.TakeWhile(c => c == ' ').Count();

            // Determine if the line starts a new block
            if (IsBlockStart(trimmedLine.TrimStart()))
            {
                // When encountering the start of a new block, increase indentation
                correctedLines.Add(new string(' ', currentIndentation) + trimmedLine.TrimStart());
                // Lines after a block start go one step deeper, and the new level is pushed so a
                // later dedent can return to it.
                currentIndentation += spacesPerIndent;
                indentationStack.Push(currentIndentation);
                continue;
            }
            else
            {
                // Adjust indentation based on stack
                while (indentation < indentationStack.Peek())
                {
                    // Popping stops at the base 0, because a count of leading spaces is never
                    // negative.
                    indentationStack.Pop();
                }

                // Align currentIndentation with the top level of the stack.
                if (currentIndentation != indentationStack.Peek())
                {
                    // After a dedent, the output indentation snaps to the nearest enclosing level
                    // still on the stack.
                    currentIndentation = indentationStack.Peek();
                }
            }

            // Re-indent and add the line
            string correctedLine = new string(' ', currentIndentation) + trimmedLine.TrimStart();
            correctedLines.Add(correctedLine);
        }

        // Lines are joined with "\n" whatever line endings the input used.
        return string.Join("\n", correctedLines);
    }

    /// <summary>
    /// Keywords are matched with their trailing space or colon, so an identifier such as "iffy"
    /// does not count as a block start.
    /// </summary>
    private bool IsBlockStart(string line)
    {
        // Check if the line is a start of a new block like 'if', 'for', 'def', etc.
        return line.StartsWith("if ") || line.StartsWith("elif ") || line.StartsWith("else:") ||
               line.StartsWith("for ") || line.StartsWith("while ") || line.StartsWith("def ") ||
               line.StartsWith("class ") || line.StartsWith("try:") || line.StartsWith("except ") ||
               line.StartsWith("finally:");
    }

    /// <summary>
    /// Passes the result straight to the parent view, with no error check, unlike the callback in
    /// RecompileQuery.
    /// </summary>
    public void UpdateResult(global::GalveNo.API.Query.CCQueryResult result)
    {
        m_parentCodeQuery.UpdateDataGrid(result);
    }

    public void HandleErrors(List<QueryCompilationError> errors)
    {
        foreach (var error in errors)
        {
            // Each error scrolls the editor in turn, so the view ends at the last error's line,
            // with column 0.
            HandleCompilationError(error.Line, 0, error.Message);
        }

        // The full list is passed on after scrolling, so the parent can show every message.
        m_parentCodeQuery.HandleErrors(errors);
    }
}
