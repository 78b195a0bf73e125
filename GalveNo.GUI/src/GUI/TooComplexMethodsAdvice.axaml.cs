/*
 * Builds a static, read-only advice page about overly complex C++ methods entirely in code, with
 * no data binding and no input from the rest of the program. The constructor loads the markup and
 * then calls BuildDetailedCppAdvicePage, which appends every section to ContentRoot in a fixed
 * order: a header with a metrics table, a list of root causes, and then a series of titled
 * sections. Each section's text is a literal array of string tuples, and a helper turns each tuple
 * into a small stack of styled TextBlocks. The helpers share no state; each returns a fresh
 * control that the caller adds once to the tree.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
using Avalonia.Media.Immutable;
using Avalonia.Platform;
using GalveNo.Helpers;

namespace GalveNo.GUI;

public partial class TooComplexMethodsAdvice : UserControl
{
    /// <summary>
    /// Runs once per instance; the whole page is built eagerly here, so constructing the control
    /// has the cost of creating every section's controls.
    /// </summary>
    public TooComplexMethodsAdvice()
    {
        // Must come before the build step, because BuildDetailedCppAdvicePage adds its content to
        // ContentRoot, which only exists once the markup has been loaded.
        InitializeComponent();
        // Appends to ContentRoot without clearing it first, so calling this a second time would
        // append a second copy of every section.
        BuildDetailedCppAdvicePage();
    }

    /// <summary>
    /// Reads an image embedded as an Avalonia resource, addressed by its path relative to the
    /// assembly root, for example "Assets/warning2.png".
    /// </summary>
    private Avalonia.Media.Imaging.Bitmap LoadAssetBitmap(string relativePath)
    {
        // The avares scheme addresses resources compiled into an assembly; the host segment names
        // the assembly, and relativePath is appended directly, so it must not start with a slash.
        var uri = new System.Uri("avares://XDepend.GUI/" + relativePath);
        // The stream is disposed when the method returns, after the Bitmap constructor has read
        // from it, so the returned bitmap does not keep the asset stream open.
        using var stream = AssetLoader.Open(uri);
        return new Avalonia.Media.Imaging.Bitmap(stream);
    }

    /// <summary>
    /// Builds the page in display order, because each Add call places the new child after the
    /// earlier ones in ContentRoot. Only the header and the metrics table share an intermediate
    /// panel; every later title and section is added directly to ContentRoot.
    /// </summary>
    private void BuildDetailedCppAdvicePage()
    {
        // Holds the header row and the metrics box together as a single child of ContentRoot.
        var panel = new StackPanel();

        // Lays out the warning icon and the page title side by side, with 8 units between them and
        // both centred vertically.
        var header = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 8,
            VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
        };
        // The icon is fixed at 32 by 32 regardless of the bitmap's own pixel size.
        header.Children.Add(new Image
        {
            Source = LoadAssetBitmap("Assets/warning2.png"),
            Width = 32,
            Height = 32
        });
        header.Children.Add(new TextBlock
        {
            Text = "C++ Method Complexity Deep Analysis",
            FontSize = 22,
            FontWeight = Avalonia.Media.FontWeight.Bold,
            VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
        });
        panel.Children.Add(header);

        // Uses an opaque light grey background (ARGB hex with FF alpha) and a top margin of 8,
        // which separates the box from the header above it.
        var complexityPanel = new Border
        {
            Background = new Avalonia.Media.SolidColorBrush(Avalonia.Media.Color.Parse("#FFF5F5F5")),
            BorderBrush = Avalonia.Media.Brushes.LightGray,
            BorderThickness = new Avalonia.Thickness(1),
            CornerRadius = new Avalonia.CornerRadius(4),
            Padding = new Avalonia.Thickness(12),
            Margin = new Avalonia.Thickness(0, 8, 0, 0),
        };

        // Two columns: labels size to their widest text, and values take all remaining width.
        var complexityGrid = new Grid();
        complexityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        complexityGrid.ColumnDefinitions.Add(new ColumnDefinition(1, GridUnitType.Star));
        // Only three rows are declared here; the loop below adds the extra rows the metrics need.
        complexityGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        complexityGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        complexityGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        // Sits in row 0 and spans both columns, so the metric rows start at index 1.
        var title = new TextBlock
        {
            Text = "📊 Complexity Metrics Detected",
            FontWeight = Avalonia.Media.FontWeight.Bold,
            FontSize = 14,
            [Grid.RowProperty] = 0,
            [Grid.ColumnProperty] = 0,
            [Grid.ColumnSpanProperty] = 2
        };
        complexityGrid.Children.Add(title);

        // Each tuple is a label and a value. The figures are fixed display text, not computed from
        // any analysed code.
        var metrics = new[]
        {
            ("Cyclomatic Complexity:", "28 (High - Consider refactoring if > 15)"),
            ("Lines of Code:", "87 (Very High - Target < 30)"),
            ("Nesting Depth:", "5 levels (Critical - Maximum recommended: 3)"),
            ("Parameters:", "8 (High - Consider struct/class)"),
            ("Cognitive Complexity:", "45 (Extreme - Very hard to maintain)")
        };

        // Pads the rows to one per metric plus the title row. With 5 metrics the target is 6, so
        // the three rows declared above become 6. Without this, rows 3 to 5 would not exist and
        // those metrics would be drawn in the last row, on top of each other.
        while (complexityGrid.RowDefinitions.Count < metrics.Length + 1)
            complexityGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        // Metric i goes in grid row i + 1; for example, "Lines of Code:" at index 1 lands in row
        // 2.
        for (int i = 0; i < metrics.Length; i++)
        {
            // The right margin of 8 keeps the label column from touching the value text, and the
            // top margin of 4 spaces the rows apart.
            var label = new TextBlock
            {
                Text = metrics[i].Item1,
                FontWeight = Avalonia.Media.FontWeight.SemiBold,
                [Grid.RowProperty] = i + 1,
                [Grid.ColumnProperty] = 0,
                Margin = new Avalonia.Thickness(0, 4, 8, 0)
            };
            // Placed in the star column, so long value text receives whatever width is left after
            // the label column.
            var value = new TextBlock
            {
                Text = metrics[i].Item2,
                [Grid.RowProperty] = i + 1,
                [Grid.ColumnProperty] = 1,
                Margin = new Avalonia.Thickness(0, 4, 0, 0)
            };
            complexityGrid.Children.Add(label);
            complexityGrid.Children.Add(value);
        }

        // A Border holds exactly one child, so the grid is wrapped by the border rather than added
        // to its children.
        complexityPanel.Child = complexityGrid;
        panel.Children.Add(complexityPanel);
        // This is the first child added to ContentRoot; all later sections follow it.
        ContentRoot.Children.Add(panel);

        // Section titles use a 20 top margin here and 25 for the later sections, which separates
        // each group from the content above it.
        var causesTitle = new TextBlock
        {
            Text = "🔍 Root Causes Analysis",
            FontSize = 18,
            FontWeight = Avalonia.Media.FontWeight.Bold,
            Margin = new Avalonia.Thickness(0, 20, 0, 8)
        };
        ContentRoot.Children.Add(causesTitle);

        // Each tuple holds a problem name, its symptoms and a suggested solution, in that order,
        // matching the parameters of CreateCausePanel.
        var causes = new[]
        {
            ("Single Responsibility Violation",
                "Method handles parsing, validation, transformation, and error handling",
                "Extract separate methods for each responsibility"),
            ("Deep Nesting Anti-pattern",
                "Multiple levels of if/for/try blocks create complex control flow",
                "Use guard clauses, extract methods, and flatten logic"),
            ("Primitive Obsession",
                "Using primitive types instead of domain-specific types",
                "Create meaningful value objects and types"),
            ("Feature Envy",
                "Method accesses data from other objects more than its own",
                "Move method to the class whose data it uses most"),
            ("Long Parameter List",
                "Too many parameters indicate missing abstraction",
                "Introduce parameter object or context class"),
            ("Temporal Coupling",
                "Methods must be called in specific order with hidden dependencies",
                "Make dependencies explicit through parameters or state objects")
        };

        // Adds one bordered panel per cause, in array order, directly to ContentRoot rather than
        // into a nested list.
        foreach (var cause in causes)
        {
            var panelCause = CreateCausePanel(cause.Item1, cause.Item2, cause.Item3);
            ContentRoot.Children.Add(panelCause);
        }

        // This title and each later section title share the same size, weight and margins; only
        // the text differs.
        var refactorTitle = new TextBlock
        {
            Text = "🛠️ Step-by-Step Refactoring Guide",
            FontSize = 18,
            FontWeight = Avalonia.Media.FontWeight.Bold,
            Margin = new Avalonia.Thickness(0, 25, 0, 10)
        };
        ContentRoot.Children.Add(refactorTitle);

        // Each Create*Section helper returns a new StackPanel, so each returned panel is added to
        // the tree exactly once.
        var stepsPanel = CreateRefactoringSteps();
        ContentRoot.Children.Add(stepsPanel);

        var advancedTitle = new TextBlock
        {
            Text = "🎯 Advanced C++ Complexity Patterns",
            FontSize = 18,
            FontWeight = Avalonia.Media.FontWeight.Bold,
            Margin = new Avalonia.Thickness(0, 25, 0, 10)
        };
        ContentRoot.Children.Add(advancedTitle);

        var advancedPanel = CreateAdvancedPatterns();
        ContentRoot.Children.Add(advancedPanel);

        var memoryTitle = new TextBlock
        {
            Text = "💾 C++ Memory Management Complexity",
            FontSize = 18,
            FontWeight = Avalonia.Media.FontWeight.Bold,
            Margin = new Avalonia.Thickness(0, 25, 0, 10)
        };
        ContentRoot.Children.Add(memoryTitle);

        var memoryPanel = CreateMemoryManagementSection();
        ContentRoot.Children.Add(memoryPanel);

        var templateTitle = new TextBlock
        {
            Text = "📐 Template Metaprogramming Complexity",
            FontSize = 18,
            FontWeight = Avalonia.Media.FontWeight.Bold,
            Margin = new Avalonia.Thickness(0, 25, 0, 10)
        };
        ContentRoot.Children.Add(templateTitle);

        var templatePanel = CreateTemplateComplexitySection();
        ContentRoot.Children.Add(templatePanel);

        var errorTitle = new TextBlock
        {
            Text = "🚨 Error Handling Complexity",
            FontSize = 18,
            FontWeight = Avalonia.Media.FontWeight.Bold,
            Margin = new Avalonia.Thickness(0, 25, 0, 10)
        };
        ContentRoot.Children.Add(errorTitle);

        var errorPanel = CreateErrorHandlingSection();
        ContentRoot.Children.Add(errorPanel);

        var performanceTitle = new TextBlock
        {
            Text = "⚡ Performance vs Readability Trade-offs",
            FontSize = 18,
            FontWeight = Avalonia.Media.FontWeight.Bold,
            Margin = new Avalonia.Thickness(0, 25, 0, 10)
        };
        ContentRoot.Children.Add(performanceTitle);

        var performancePanel = CreatePerformanceSection();
        ContentRoot.Children.Add(performancePanel);

        var testingTitle = new TextBlock
        {
            Text = "🧪 Testing Complex C++ Methods",
            FontSize = 18,
            FontWeight = Avalonia.Media.FontWeight.Bold,
            Margin = new Avalonia.Thickness(0, 25, 0, 10)
        };
        ContentRoot.Children.Add(testingTitle);

        var testingPanel = CreateTestingStrategySection();
        ContentRoot.Children.Add(testingPanel);
    }

    /// <summary>
    /// Builds a white bordered card with three lines: a red cross followed by the bold problem
    /// name, the italic symptoms, and the green solution. The 0,4 margin spaces consecutive cards 4
    /// units apart vertically.
    /// </summary>
    private Border CreateCausePanel(string problem, string symptoms, string solution)
    {
        var border = new Border
        {
            Background = Avalonia.Media.Brushes.White,
            BorderBrush = Avalonia.Media.Brushes.LightGray,
            BorderThickness = new Avalonia.Thickness(1),
            CornerRadius = new Avalonia.CornerRadius(4),
            Padding = new Avalonia.Thickness(12),
            Margin = new Avalonia.Thickness(0, 4)
        };

        var panel = new StackPanel();

        // Two Runs inside one TextBlock let the marker and the problem name keep separate styles
        // while wrapping as a single line of text.
        var problemText = new TextBlock();
        problemText.Inlines.Add(new Avalonia.Controls.Documents.Run("❌ ") { Foreground = Avalonia.Media.Brushes.Red });
        problemText.Inlines.Add(new Avalonia.Controls.Documents.Run(problem) { FontWeight = Avalonia.Media.FontWeight.Bold });
        panel.Children.Add(problemText);

        // The left margin of 8 indents the symptoms under the problem name; the 2-unit top and
        // bottom margins keep the three lines close together.
        var symptomsText = new TextBlock
        {
            Text = "Symptoms: " + symptoms,
            FontStyle = Avalonia.Media.FontStyle.Italic,
            Margin = new Avalonia.Thickness(8, 2, 0, 2),
            Foreground = Avalonia.Media.Brushes.DarkSlateGray
        };
        panel.Children.Add(symptomsText);

        // The solution text is prefixed with a check mark and a label, so the solution strings in
        // the array themselves carry no prefix.
        var solutionText = new TextBlock
        {
            Text = "✅ Solution: " + solution,
            FontWeight = Avalonia.Media.FontWeight.SemiBold,
            Margin = new Avalonia.Thickness(8, 4, 0, 0),
            Foreground = Avalonia.Media.Brushes.DarkGreen
        };
        panel.Children.Add(solutionText);

        // The StackPanel becomes the border's only child, so the card is returned as one control.
        border.Child = panel;
        return border;
    }

    /// <summary>
    /// Renders the numbered refactoring steps as light-blue bordered cards. The numbering is part
    /// of each title string, so reordering the array does not renumber the steps.
    /// </summary>
    private StackPanel CreateRefactoringSteps()
    {
        var panel = new StackPanel();

        // Each tuple is a title, a description and a practical note; the note is shown indented
        // and in italic under the description.
        var steps = new[]
        {
            ("1. Analyze Dependencies",
                "Identify all variables, their scope, and how they're modified",
                "Create a variable usage map and identify temporal coupling"),
            ("2. Extract Validation Logic",
                "Move all validation to separate methods with clear names",
                "Create methods like validateInput(), checkPreconditions()"),
            ("3. Implement Guard Clauses",
                "Replace nested conditionals with early returns",
                "Handle error cases first to reduce nesting depth"),
            ("4. Identify Logical Sections",
                "Group related code that works on the same data",
                "Look for natural breaks and comments that indicate sections"),
            ("5. Extract Helper Methods",
                "Create small, focused methods for each logical section",
                "Keep methods under 15 lines with clear, descriptive names"),
            ("6. Simplify Error Handling",
                "Use RAII and consistent error handling strategies",
                "Choose between exceptions, std::optional, or expected<T>"),
            ("7. Review Parameter Passing",
                "Optimize const correctness and reference types",
                "Use const& for input, & for output, && for move semantics"),
            ("8. Add Documentation",
                "Document preconditions, postconditions, and exceptions",
                "Use Doxygen-style comments for public interfaces")
        };

        // Each iteration creates a new Border and StackPanel, because a control can have only one
        // parent in the tree.
        foreach (var step in steps)
        {
            var stepBorder = new Border
            {
                Background = new Avalonia.Media.SolidColorBrush(Avalonia.Media.Color.Parse("#FFF8F8F8")),
                BorderBrush = Avalonia.Media.Brushes.LightBlue,
                BorderThickness = new Avalonia.Thickness(1),
                CornerRadius = new Avalonia.CornerRadius(4),
                Padding = new Avalonia.Thickness(10),
                Margin = new Avalonia.Thickness(0, 4)
            };

            var stepPanel = new StackPanel();

            // Only one Run is added here, but building the title through Inlines keeps the bold
            // size-14 styling on the run rather than on the TextBlock itself.
            var title = new TextBlock();
            title.Inlines.Add(new Avalonia.Controls.Documents.Run(step.Item1) { FontWeight = Avalonia.Media.FontWeight.Bold, FontSize = 14 });
            stepPanel.Children.Add(title);

            var desc = new TextBlock
            {
                Text = step.Item2,
                Margin = new Avalonia.Thickness(4, 2, 0, 2),
                FontWeight = Avalonia.Media.FontWeight.Medium
            };
            stepPanel.Children.Add(desc);

            // Indented 8 units, versus 4 for the description, so the note reads as a sub-point of
            // the step.
            var note = new TextBlock
            {
                Text = step.Item3,
                Margin = new Avalonia.Thickness(8, 2, 0, 0),
                FontStyle = Avalonia.Media.FontStyle.Italic,
                Foreground = Avalonia.Media.Brushes.DarkSlateBlue
            };
            stepPanel.Children.Add(note);

            stepBorder.Child = stepPanel;
            panel.Children.Add(stepBorder);
        }

        return panel;
    }

    /// <summary>
    /// Shows each design pattern as a pink-tinted card holding a title, an italic usage hint and a
    /// before-and-after code sample.
    /// </summary>
    private StackPanel CreateAdvancedPatterns()
    {
        var panel = new StackPanel();

        // The third element of each tuple is a multi-line C++ snippet; its \r\n sequences become
        // line breaks in the TextBlock, so the snippet keeps its line structure on screen.
        var patterns = new[]
        {
            ("Visitor Pattern for Complex Type Switching",
                "Use when you have complex operations that depend on object types",
                "// BEFORE: Complex switch on types\r\nvoid process(Shape* s) {\r\n    if (auto* c = dynamic_cast<Circle*>(s)) {\r\n        // complex circle processing\r\n    } else if (auto* r = dynamic_cast<Rectangle*>(s)) {\r\n        // complex rectangle processing\r\n    }\r\n}\r\n\r\n// AFTER: Visitor pattern\r\nclass ShapeVisitor {\r\npublic:\r\n    virtual void visit(Circle&) = 0;\r\n    virtual void visit(Rectangle&) = 0;\r\n};"),

            ("Strategy Pattern for Algorithms",
                "When a method contains multiple complex algorithms",
                "// BEFORE: Complex conditional logic\r\nvoid compress(Data& data, Format format) {\r\n    if (format == Format::ZIP) {\r\n        // 30 lines of zip compression\r\n    } else if (format == Format::GZIP) {\r\n        // 35 lines of gzip compression\r\n    }\r\n}\r\n\r\n// AFTER: Strategy pattern\r\nclass Compressor {\r\npublic:\r\n    virtual void compress(Data&) = 0;\r\n};"),

            ("Command Pattern for Complex Operations",
                "When methods have complex undo/redo requirements",
                "// BEFORE: Complex operation with undo tracking\r\nvoid executeOperation() {\r\n    // Main logic\r\n    // Manual undo state tracking\r\n    // Error recovery complexity\r\n}\r\n\r\n// AFTER: Command pattern\r\nclass Command {\r\npublic:\r\n    virtual void execute() = 0;\r\n    virtual void undo() = 0;\r\n};")
        };

        foreach (var pattern in patterns)
        {
            var border = new Border
            {
                Background = new Avalonia.Media.SolidColorBrush(Avalonia.Media.Color.Parse("#FFFFF0F0")),
                BorderBrush = Avalonia.Media.Brushes.LightPink,
                BorderThickness = new Avalonia.Thickness(1),
                CornerRadius = new Avalonia.CornerRadius(4),
                Padding = new Avalonia.Thickness(12),
                Margin = new Avalonia.Thickness(0, 6)
            };

            var patternPanel = new StackPanel();

            var title = new TextBlock
            {
                Text = pattern.Item1,
                FontWeight = Avalonia.Media.FontWeight.Bold,
                FontSize = 14
            };
            patternPanel.Children.Add(title);

            var desc = new TextBlock
            {
                Text = pattern.Item2,
                Margin = new Avalonia.Thickness(0, 2, 0, 6),
                FontStyle = Avalonia.Media.FontStyle.Italic
            };
            patternPanel.Children.Add(desc);

            // The comma-separated family list lets Avalonia fall back to the next font when one is
            // not installed, ending with the generic monospace family. Wrap keeps long code lines
            // inside the card instead of clipping them.
            var codeBlock = new TextBlock
            {
                Text = pattern.Item3,
                FontFamily = new Avalonia.Media.FontFamily("Consolas, Courier New, monospace"),
                Background = Avalonia.Media.Brushes.LightYellow,
                Padding = new Avalonia.Thickness(8),
                FontSize = 11,
                TextWrapping = Avalonia.Media.TextWrapping.Wrap
            };
            patternPanel.Children.Add(codeBlock);

            border.Child = patternPanel;
            panel.Children.Add(border);
        }

        return panel;
    }

    /// <summary>
    /// Lists memory-management problems without borders; each issue is a plain StackPanel with a
    /// title, an italic problem line and a green solution line.
    /// </summary>
    private StackPanel CreateMemoryManagementSection()
    {
        var panel = new StackPanel();

        var memoryIssues = new[]
        {
            ("Raw Pointer Ownership", "Unclear ownership semantics with raw pointers",
                "Use std::unique_ptr for exclusive ownership, std::shared_ptr for shared ownership"),
            ("Manual Resource Management", "Explicit new/delete calls with complex cleanup logic",
                "Use RAII wrappers and smart pointers for automatic resource management"),
            ("Exception Safety", "Memory leaks when exceptions occur between new and delete",
                "Use smart pointers and RAII to guarantee exception safety"),
            ("Resource Duplication", "Multiple cleanup paths for the same resource",
                "Single responsibility for resource cleanup using destructors")
        };

        foreach (var issue in memoryIssues)
        {
            // A vertical margin of 4 on each issue panel produces the spacing that the bordered
            // sections get from their cards.
            var issuePanel = new StackPanel { Margin = new Avalonia.Thickness(0, 4) };

            var title = new TextBlock();
            // Only the droplet marker takes the helper-supplied foreground; the issue name next to
            // it stays in the default colour and is bolded.
            title.Inlines.Add(new Avalonia.Controls.Documents.Run("💧 ") { Foreground = ColorsManager.CornflowerBlue });
            title.Inlines.Add(new Avalonia.Controls.Documents.Run(issue.Item1) { FontWeight = Avalonia.Media.FontWeight.Bold });
            issuePanel.Children.Add(title);

            var problem = new TextBlock
            {
                Text = issue.Item2,
                Margin = new Avalonia.Thickness(8, 2, 0, 1),
                FontStyle = Avalonia.Media.FontStyle.Italic
            };
            issuePanel.Children.Add(problem);

            var solution = new TextBlock
            {
                Text = "💡 " + issue.Item3,
                Margin = new Avalonia.Thickness(8, 1, 0, 0),
                FontWeight = Avalonia.Media.FontWeight.SemiBold,
                Foreground = Avalonia.Media.Brushes.DarkGreen
            };
            issuePanel.Children.Add(solution);

            panel.Children.Add(issuePanel);
        }

        return panel;
    }

    /// <summary>
    /// Each template issue is shown with a bold title, a plain description and a monospace line
    /// prefixed "Example: ", although the third string is advice text rather than code.
    /// </summary>
    private StackPanel CreateTemplateComplexitySection()
    {
        var panel = new StackPanel();

        var templateIssues = new[]
        {
            ("SFINAE Complexity", "Use C++20 concepts instead of complex SFINAE", "Replace enable_if with requires clauses"),
            ("Template Bloat", "Extract non-template parts to reduce instantiation overhead", "Move common logic to non-template base functions"),
            ("Error Messages", "Use static_assert with concepts for better error messages", "Provide clear compile-time error messages"),
            ("Code Duplication", "Use variadic templates and fold expressions", "Avoid manual expansion of template parameters")
        };

        foreach (var issue in templateIssues)
        {
            var issuePanel = new StackPanel { Margin = new Avalonia.Thickness(0, 4) };

            var title = new TextBlock
            {
                Text = "📏 " + issue.Item1,
                FontWeight = Avalonia.Media.FontWeight.Bold
            };
            issuePanel.Children.Add(title);

            var description = new TextBlock
            {
                Text = issue.Item2,
                Margin = new Avalonia.Thickness(8, 2, 0, 1)
            };
            issuePanel.Children.Add(description);

            // Uses the same font fallback list and size as the code blocks in
            // CreateAdvancedPatterns, so example text matches the code styling.
            var example = new TextBlock
            {
                Text = "Example: " + issue.Item3,
                Margin = new Avalonia.Thickness(8, 1, 0, 0),
                FontFamily = new Avalonia.Media.FontFamily("Consolas, Courier New, monospace"),
                FontSize = 11,
                Foreground = Avalonia.Media.Brushes.DarkBlue
            };
            issuePanel.Children.Add(example);

            panel.Children.Add(issuePanel);
        }

        return panel;
    }

    /// <summary>
    /// Tuples are a strategy name, when to use it, and a note; the latter two are shown with "When:
    /// " and "Notes: " prefixes added here.
    /// </summary>
    private StackPanel CreateErrorHandlingSection()
    {
        var panel = new StackPanel();

        var errorStrategies = new[]
        {
            ("Exceptions", "Use for truly exceptional conditions",
                "When recovery is not possible at current level"),
            ("std::optional", "Use for expected absence of value",
                "When failure is part of normal operation"),
            ("std::expected<T, E>", "Use when you need to return value or error",
                "C++23 or library implementation"),
            ("Error Codes", "Use when exceptions are not allowed",
                "In performance-critical or embedded systems"),
            ("Monadic Error Handling", "Use for functional composition of operations",
                "With libraries like Boost.Outcome")
        };

        foreach (var strategy in errorStrategies)
        {
            var strategyPanel = new StackPanel { Margin = new Avalonia.Thickness(0, 4) };

            var title = new TextBlock
            {
                Text = "🛡️ " + strategy.Item1,
                FontWeight = Avalonia.Media.FontWeight.Bold
            };
            strategyPanel.Children.Add(title);

            // Both detail lines use an 8-unit indent and a 1-unit top margin, which places them
            // directly under the title.
            var usage = new TextBlock
            {
                Text = "When: " + strategy.Item2,
                Margin = new Avalonia.Thickness(8, 1, 0, 0),
                FontStyle = Avalonia.Media.FontStyle.Italic
            };
            strategyPanel.Children.Add(usage);

            var notes = new TextBlock
            {
                Text = "Notes: " + strategy.Item3,
                Margin = new Avalonia.Thickness(8, 1, 0, 0),
                FontSize = 12
            };
            strategyPanel.Children.Add(notes);

            panel.Children.Add(strategyPanel);
        }

        return panel;
    }

    /// <summary>
    /// Each performance tip becomes a title with a lightning prefix, an explanation, and an italic
    /// grey detail line.
    /// </summary>
    private StackPanel CreatePerformanceSection()
    {
        var panel = new StackPanel();

        // The "²" in the last tuple is a literal Unicode superscript inside the string, not
        // formatting applied by the control.
        var perfTips = new[]
        {
            ("Inline vs Extract", "Inline for performance, extract for readability",
                "Profile to find hotspots before inlining"),
            ("Early Optimization", "Avoid premature optimization",
                "Write clear code first, optimize measured bottlenecks"),
            ("Cache Locality", "Group related data and operations",
                "Use contiguous data structures when possible"),
            ("Algorithm Complexity", "Choose algorithms based on data size",
                "O(n²) for small n, O(n log n) for large n")
        };

        foreach (var tip in perfTips)
        {
            var tipPanel = new StackPanel { Margin = new Avalonia.Thickness(0, 4) };

            var title = new TextBlock
            {
                Text = "⚡ " + tip.Item1,
                FontWeight = Avalonia.Media.FontWeight.Bold
            };
            tipPanel.Children.Add(title);

            var explanation = new TextBlock
            {
                Text = tip.Item2,
                Margin = new Avalonia.Thickness(8, 1, 0, 0)
            };
            tipPanel.Children.Add(explanation);

            var details = new TextBlock
            {
                Text = tip.Item3,
                Margin = new Avalonia.Thickness(8, 1, 0, 0),
                FontStyle = Avalonia.Media.FontStyle.Italic,
                Foreground = Avalonia.Media.Brushes.DarkSlateGray
            };
            tipPanel.Children.Add(details);

            panel.Children.Add(tipPanel);
        }

        return panel;
    }

    /// <summary>
    /// Last section on the page: each testing strategy is shown with a title, a description and a
    /// green italic benefit line prefixed "Benefit: ".
    /// </summary>
    private StackPanel CreateTestingStrategySection()
    {
        var panel = new StackPanel();

        var testingStrategies = new[]
        {
            ("Unit Test Extraction Points", "Test each extracted method independently",
                "Verify individual responsibilities"),
            ("Mock Dependencies", "Use interfaces for test doubles",
                "Isolate the method under test"),
            ("Parameterized Tests", "Test with various input combinations",
                "Cover edge cases and boundary conditions"),
            ("Property-Based Testing", "Test invariants rather than specific examples",
                "Use libraries like RapidCheck"),
            ("Mutation Testing", "Verify test effectiveness",
                "Ensure tests catch logic errors")
        };

        foreach (var strategy in testingStrategies)
        {
            var strategyPanel = new StackPanel { Margin = new Avalonia.Thickness(0, 4) };

            var title = new TextBlock
            {
                Text = "🧪 " + strategy.Item1,
                FontWeight = Avalonia.Media.FontWeight.Bold
            };
            strategyPanel.Children.Add(title);

            var desc = new TextBlock
            {
                Text = strategy.Item2,
                Margin = new Avalonia.Thickness(8, 1, 0, 0)
            };
            strategyPanel.Children.Add(desc);

            // The benefit line reuses the DarkGreen used for solutions elsewhere on the page, so
            // positive outcomes look the same in every section.
            var benefit = new TextBlock
            {
                Text = "Benefit: " + strategy.Item3,
                Margin = new Avalonia.Thickness(8, 1, 0, 0),
                FontStyle = Avalonia.Media.FontStyle.Italic,
                Foreground = Avalonia.Media.Brushes.DarkGreen
            };
            strategyPanel.Children.Add(benefit);

            panel.Children.Add(strategyPanel);
        }

        return panel;
    }
}
