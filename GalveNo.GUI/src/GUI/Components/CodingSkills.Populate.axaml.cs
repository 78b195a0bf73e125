/*
 * Fills the coding-skills dashboard once every analysis query has been computed. It walks the
 * logical tree for tagged StackPanels and splits each tag into a colour prefix and a query or
 * group name. It then looks up that name's occurrence count in the main window's config settings
 * and sets the panel's flag image, label text and click handler. For C projects it maps many C++
 * names to C equivalents and hides C++-only sections before the lookups. It then fills the
 * maintainability and debt ratings and the inline summary blocks. The field m_isInitialized makes
 * the whole pass run at most once, and the navigation helpers scroll SkillsScroll to a section and
 * blink it when it is a Border.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using GalveNo.API.Localization;
using GalveNo.CodeModel;
using GalveNo.GUI.Settings;
using GalveNo.Helpers;
using static Avalonia.Animation.PageSlide;
using static GalveNo.API.Localization.Localization;

namespace GalveNo.GUI.Components;

public partial class CodingSkills : UserControl
{
    /// <summary>
    /// Each tagged panel gets a new PointerPressed handler here, so the early-return guards below
    /// keep handlers from stacking up across repeated calls.
    /// </summary>
    public void PopulateSkills()
    {
        // Returns before m_isInitialized is set, so a later call made once all queries are
        // computed can still populate the view.
        if (!m_MainWindow.IsAllQueriesComputed)
        {
            HideSpinner();
            return;
        }

        // After one full pass, later calls do nothing, even if query counts have changed since.
        if (m_isInitialized == true) return;

        // C projects swap the standard label and hide sections such as cohesion, type coverage and
        // design issues that only apply to C++ code.
        if (CCApplication.GetInstance().IsCProject)
        {
            MisraStandard.Text = "Misra C";

            CohesionSection.IsVisible = false;
            TypeCoverageSection.IsVisible = false;
            CoverageStatsSection.IsVisible = false;
            UnCoverageStatsSection.IsVisible = false;
            TypeComment.IsVisible = false;
            AbstractComment.IsVisible = false;
            ProjectCohesionSection.IsVisible = false;
            BasesRule.IsVisible = false;
            DesignIssues.IsVisible = false;
            BigMethodsDoc.Text = "Comments on big methods".Loc();
        }

        //Find data about the scores
        var panels = GetAllStackPanelsWithTag(this);
        // Only tags that are strings are used; GetAllStackPanelsWithTag returns panels with any
        // non-null Tag.
        foreach (var stackPanel in panels)
        {
            if (stackPanel.Tag is string infoName)
            {
                // getting child objects
                var img  = stackPanel.GetLogicalChildren().OfType<Image>().FirstOrDefault();
                // Only the first Image and the first TextBlock among the panel's direct logical
                // children are used; a panel lacking either is skipped.
                var text = stackPanel.GetLogicalChildren().OfType<TextBlock>().FirstOrDefault();

                // safety check
                if (img != null && text != null)
                {
                    // The hand cursor is the default; it is reset to the normal cursor below when
                    // the count is zero and clicking does nothing.
                    text.Cursor = new Cursor(StandardCursorType.Hand);
                    text.FontSize = 14;
                    // With a count of 2 the tag splits only at the first underscore, so
                    // "Yellow_Foo_Bar" gives "Yellow" and "Foo_Bar"; a tag with no underscore
                    // gives one part and the panel is left as in the markup.
                    var parts = infoName.Split('_', 2);

                    if (parts.Length == 2)
                    {
                        var part1 = parts[0]; // "Yellow"
                        var queryName = parts[1];

                        if (CCApplication.GetInstance().IsCProject)
                        {
                            // In C projects the C++ group names from the tags are replaced before
                            // lookup, so the config must hold groups under the replacement names
                            // for these panels to be filled.
                            if (queryName == "Exceptions and Error Handling (ERR)") queryName = "Error Handling (ERR)";
                            else if (queryName == "Containers") queryName = "Array (ARR)";
                            else if (queryName == "Object Oriented Programming (OOP)") queryName = "Preprocessor (PRE)";
                            else if (queryName == "Language independent issues") queryName = "Uncessary Constructs";
                            else if (queryName == "Lexicals conventions") queryName = "Identifiers and Lexical Conventions";
                            else if (queryName == "Basic concepts") queryName = "Pointer type conversions";
                            else if (queryName == "Exception handling") queryName = "Declarators";
                            else if (queryName == "Preprocessing directives") queryName = "Declarations and defintions";
                            else if (queryName == "Derived classes") queryName = "Comments";
                            else if (queryName == "Constructors") queryName = "Library";
                            else if (queryName == "Standard conversions") queryName = "Preprocessor";

                            // Runs once for every tagged panel in a C project; setting it again
                            // has no further effect.
                            LibraryGroup.IsVisible = false;
                        }

                        // Without coverage data, any name containing "covered" is skipped, and its
                        // panel keeps its markup text and image.
                        if (!CCApplication.GetInstance().CoverageDataAvailable && queryName.Contains("covered"))
                        {
                            continue;
                        }

                        // A prefix containing "Group" (for example "RedGroup") names a rule group;
                        // any other prefix names a single query.
                        if (part1.Contains("Group"))
                        {
                            var group = m_MainWindow.ConfigSettings.GetGroupByName(queryName);
                            if (group != null)
                            {
                                // The count captured here is also used by the click handler, so
                                // clicking acts on the value seen at population time.
                                int nbOccourences = GetGroupOccurences(group);
                                text.Text = GetGroupOccurences(group) + " " + queryName.Loc();

                                // Zero occurrences show a green flag and plain black text. A
                                // nonzero count shows red for "RedGroup" and yellow for
                                // "YellowGroup"; any other group prefix keeps the image from the
                                // markup.
                                if (nbOccourences == 0)
                                {
                                    img.Source = BitmapManager.GreenFlag;
                                    text.Foreground = Brushes.Black;
                                    text.Cursor = Cursor.Default;
                                }
                                else
                                    if (part1 == "RedGroup" && nbOccourences > 0)
                                        img.Source = BitmapManager.RedFlag;
                                    else
                                    if (part1 == "YellowGroup" && nbOccourences > 0)
                                        img.Source = BitmapManager.YellowFlag;
                                

                                // on click disable if nbOccurences <= 0
                                text.PointerPressed += (sender, evt) =>
                                {
                                    // Clicking a group with a nonzero count asks the main window
                                    // to select that group by its possibly renamed name.
                                    if (nbOccourences != 0)
                                        m_MainWindow.SelectRulesGroup(queryName);
                                };
                            }
                        }
                        else
                        {
                            if (CCApplication.GetInstance().IsCProject)
                            {
                                // For C projects, type-based query names are mapped to their
                                // file-based equivalents before the config lookup.
                                if (queryName == "Big types") queryName = "Big files";
                                else if (queryName == "Too big types") queryName = "Too big files";
                                else if (queryName == "Too highly coupled types") queryName = "Too highly coupled files";
                                else if (queryName == "Highly coupled types") queryName = "Highly coupled files";
                                else if (queryName == "Types with too many methods") queryName = "Files with too many functions";
                                else if (queryName == "Types with many methods") queryName = "Files with many functions";
                            }

                            // If no query has this name, the panel is left exactly as declared in
                            // the markup.
                            var query = m_MainWindow.ConfigSettings.GetQueryByName(queryName);
                            if (query != null)
                            {
                                text.Text = query.NbOccurences + " " + queryName.Loc();

                                if (query.NbOccurences == 0)
                                {
                                    img.Source = BitmapManager.GreenFlag;
                                    text.Foreground = Brushes.Black;
                                    text.Cursor = Cursor.Default;
                                }
                                else if (part1 == "Red" && query.NbOccurences > 0)
                                {
                                    // The current source is cleared before the red flag is
                                    // assigned.
                                    img.ClearValue(Image.SourceProperty);
                                    img.Source = BitmapManager.RedFlag;
                                }
                                else if (part1 == "Yellow" && query.NbOccurences > 0)
                                    img.Source = BitmapManager.YellowFlag;
                                

                                // on click disable if nbOccurences <= 0
                                text.PointerPressed += (sender, evt) =>
                                {
                                    // Unlike the group handler, this reads query.NbOccurences at
                                    // click time, so a count that changes after population decides
                                    // whether clicking selects the query.
                                    if (query.NbOccurences != 0)
                                        m_MainWindow.SelectQuery(queryName);
                                };
                            }
                        }
                    }
                }
            }
        }

        // Spaces pad the value inside its coloured background; ColorsManager picks the background
        // and foreground from the same index value.
        MaintainabilityRating.Text = " " + CCApplication.GetInstance().MaintainabilityIndex + " ";
        MaintainabilityRating.Background = ColorsManager.GetPercentColor(CCApplication.GetInstance().MaintainabilityIndex);
        MaintainabilityRating.Foreground = ColorsManager.GetPercentForeColor(CCApplication.GetInstance().MaintainabilityIndex);
        MaintainabilityRating.FontWeight=FontWeight.DemiBold;

        // The debt rating's colours come from separate fore and back lookups on the rating value.
        DebtRating.Text = " " + CCApplication.GetInstance().DebtRating + " ";
        DebtRating.Foreground = ColorsManager.DebtForeColor(CCApplication.GetInstance().DebtRating);
        DebtRating.Background = ColorsManager.DebtBackColor(CCApplication.GetInstance().DebtRating);

        // Each summary block is cleared before it is refilled, so its inlines are replaced rather
        // than appended.
        DebtInfo.Inlines.Clear();
        DebtInfo.Inlines.AddRange(GetDebtInfo());

        CodeImplementationSummary.Inlines.Clear();
        CodeImplementationSummary.Inlines.AddRange(GetCodeImplementationSummary());

        CodeSafetySummary.Inlines.Clear();
        // Building the safety summary also sets m_NbSafetyIssues and may reveal the MISRA notice
        // and link.
        CodeSafetySummary.Inlines.AddRange(GetCodeSafetySummary());

        CodeDesignSummary.Inlines.Clear();
        CodeDesignSummary.Inlines.AddRange(GetCodeDesignSummary());

        CodeCoverageSummary.Inlines.Clear();
        CodeCoverageSummary.Inlines.AddRange(GetCodeCoverageSummary());

        CodeDocSummary.Inlines.Clear();
        CodeDocSummary.Inlines.AddRange(GetCodeDocumentationSummary());

        // The spinner is hidden only after every block is filled; m_isInitialized is set last, so
        // an exception above leaves it false and a later call retries.
        HideSpinner();

        m_isInitialized = true;
    }

    /// <summary>
    /// Besides setting visibility, this invalidates both controls and forces a layout pass at once,
    /// so the spinner is measured and arranged straight away.
    /// </summary>
    public void ShowSpinner()
    {
        SpinnerBorder.IsVisible = true;
        Spinner.IsActive = true;

        Spinner.InvalidateVisual();
        SpinnerBorder.InvalidateVisual();
        Spinner.UpdateLayout();
        SpinnerBorder.UpdateLayout();
    }
    /// <summary>
    /// Stops the spinner animation and hides its border; unlike ShowSpinner it does not force a
    /// layout pass.
    /// </summary>
    public void HideSpinner()
    {
        Spinner.IsActive = false;
        SpinnerBorder.IsVisible = false;

        Spinner.InvalidateVisual();
        SpinnerBorder.InvalidateVisual();
    }
    
    /// <summary>
    /// Builds five runs in a row: the issue count and a localized "Issues" label, a spacer, then a
    /// "Technical Debt" label and its value. Each label is drawn as white text on a gray or
    /// fixed-colour background.
    /// </summary>
    public List<Inline> GetDebtInfo()
    {
        List<Inline> DebtInfo = new List<Inline>();

        // The issue count goes through StringHelper.GetFormattedNumber, and spaces pad it inside
        // its background.
        DebtInfo.Add(new Run($" {StringHelper.GetFormattedNumber(CCApplication.GetInstance().NbIssues)} ")
        {
            Foreground = Brushes.White,
            Background = Brushes.Gray
        });

        DebtInfo.Add(new Run($" {"Issues".Loc()} ")
        {
            Foreground = Brushes.White,
            Background = new SolidColorBrush(Color.Parse("#EC5E69"))
        });

        DebtInfo.Add(new Run($" "));

        DebtInfo.Add(new Run($" {"Technical Debt".Loc()} ")
        {
            Foreground = Brushes.White,
            Background = Brushes.Gray
        });

        DebtInfo.Add(new Run($" {CCApplication.GetInstance().TechnicalDebt} ")
        {
            Foreground = Brushes.White,
            Background =  new SolidColorBrush(Color.Parse("#EC5E69"))
        });


        return DebtInfo;

    }

    /// <summary>
    /// Click handlers for the navigation buttons; each one scrolls to its matching section
    /// container.
    /// </summary>
    private void GoToImplementation(object sender, RoutedEventArgs e)
    {
        ScrollToComponent(CodeImplementationContainer);
    }
    private void GoToCodeSafety(object sender, RoutedEventArgs e)
    {
        ScrollToComponent(CodeSafetyContainer);
    }
    private void GoToDesign(object sender, RoutedEventArgs e)
    {
        ScrollToComponent(CodeDesignContainer);
    }
    private void GoToCoverage(object sender, RoutedEventArgs e)
    {
        ScrollToComponent(TestingContainer);
    }

    private void GoToDoc(object sender, RoutedEventArgs e)
    {
        ScrollToComponent(DocumentationContainer);
    }

    /// <summary>
    /// Only these four exact strings scroll anywhere; any other value, including a different case,
    /// does nothing.
    /// </summary>
    public void GoToScorePanel(string score)
    {
        if (score == "Code Implementation") ScrollToComponent(CodeImplementationContainer);
        else if (score == "Code Design") ScrollToComponent(CodeDesignContainer);
        else if (score == "Testing") ScrollToComponent(TestingContainer);
        else if (score == "Code Documentation") ScrollToComponent(DocumentationContainer);
    }

    

    /// <summary>
    /// Collects every StackPanel under root whose Tag is non-null, in tree order.
    /// </summary>
    private List<StackPanel> GetAllStackPanelsWithTag(Control root)
    {
        var result = new List<StackPanel>();
        TraverseLogicalTree(root, result);
        return result;
    }
    
    /// <summary>
    /// Depth-first, parent before children, and it also recurses into tagged panels, so nested
    /// tagged panels are found too.
    /// </summary>
    private void TraverseLogicalTree(ILogical logical, List<StackPanel> result)
    {
        foreach (var child in logical.GetLogicalChildren())
        {
            if (child is StackPanel panel && panel.Tag != null)
                result.Add(panel);

            if (child is ILogical childLogical)
                TraverseLogicalTree(childLogical, result);
        }
    }

    /// <summary>
    /// Converts the target's top-left corner into the coordinate space of the scroll content and
    /// sets the scroll offset to that point, bringing the target to the viewport's top-left. If the
    /// content is not a Control, nothing happens, not even the blink.
    /// </summary>
    public void ScrollToComponent(Control target)
    {
        // Get ScrollViewer
        var scroller = (this.SkillsScroll.Content as Control);
        if (scroller != null)
        {
            // Compute target position relative to ScrollViewer
            var point = target.TranslatePoint(new Point(0, 0), scroller);
            var border = target as Border;
            if (border != null)
            {
                // The blink runs even when the point translation below fails and no scroll
                // happens.
                ControlsHelper.BlinkBorder(border);
            }
            // TranslatePoint yields no value when the two controls share no common visual
            // ancestor; the offset is then left unchanged.
            if (point.HasValue)
            {
                this.SkillsScroll.Offset = new Vector(point.Value.X, point.Value.Y);
            }
        }
    }

    /// <summary>
    /// The TextBlock's string Tag is passed to SelectQuery as a query name; a sender without a
    /// string Tag is ignored.
    /// </summary>
    private void OnTextBlockClick(object sender, PointerPressedEventArgs e)
    {
        // Make sure the clicked control is the TextBlock
        if (sender is TextBlock tb && tb.Tag is string neededScrollParentContainar)
        {
            m_MainWindow.SelectQuery(neededScrollParentContainar);
        }
    }

    /// <summary>
    /// Returns a 20x20 rounded square holding the number, centred; the right margin of 6 separates
    /// it from the text that follows. Wrapping it in an InlineUIContainer lets it sit inside a
    /// TextBlock's inline flow.
    /// </summary>
    private InlineUIContainer CreateNumberBadge(int number)
    {
        // Border container (gray rounded square)
        var border = new Border
        {
            Background = new SolidColorBrush(Color.Parse("#E0E0E0")), // same gray as the image
            CornerRadius = new CornerRadius(4),
            Width = 20,
            Height = 20,
            Margin = new Thickness(0, 0, 6, 0),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Child = new TextBlock
            {
                Text = number.ToString(),
                Foreground = Brushes.Black,
                FontWeight = FontWeight.DemiBold,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                TextAlignment = TextAlignment.Center
            }
        };

        return new InlineUIContainer { Child = border };
    }

    /// <summary>
    /// Counts occurrences in the CERT, MISRA and CWE groups, where a missing group counts as zero.
    /// Each standard gets a verdict: 0 means fully compliant, 1 to 49 mostly compliant, and 50 or
    /// more significant non-compliance; for example 49 reads as mostly and 50 as significant.
    /// </summary>
    public List<Inline> GetCodeSafetySummary()
    {
        List<Inline> GetCodeSafetySummary = new List<Inline>();

        var nbCertIssues = 0;
        var cert = m_MainWindow.ConfigSettings.GetGroupByName("Cert C++");
        if (cert != null)
            nbCertIssues = GetGroupOccurences(cert);

        var nbMisraIssues = 0;
        // The MISRA group name depends on the project kind, so a C project looks up "MISRA C"
        // instead.
        var misraName = "Misra C++ 2023";
        if (CCApplication.GetInstance().IsCProject)
            misraName = "MISRA C";

        var misra = m_MainWindow.ConfigSettings.GetGroupByName(misraName);
        if (misra != null)
            nbMisraIssues = GetGroupOccurences(misra);
        else
        {
            // A missing MISRA group reveals a notice and a link for adding it; this method only
            // ever makes them visible, never hides them.
            MisraNotExistsLabel.IsVisible = true;
            AddMisraLink.IsVisible = true;
        }
        
        var nbCweIssues = 0;
        var cwe = m_MainWindow.ConfigSettings.GetGroupByName("CWE");
        if (cwe != null)
            nbCweIssues = GetGroupOccurences(cwe);
        
        // The combined total is stored in a field as a side effect of building the summary text.
        m_NbSafetyIssues = nbCweIssues + nbCertIssues + nbMisraIssues;



        // Each standard's section is a number badge, a localized label, a verdict run, then two
        // line breaks.
        GetCodeSafetySummary.Add(CreateNumberBadge(1));
        GetCodeSafetySummary.Add(new Run($"{"CERT Compliance:".Loc()} "));
        if (nbCertIssues == 0)
        {
            GetCodeSafetySummary.Add(new Run("Fully compliant with the CERT standard.".Loc()) { });
        }
        else if (nbCertIssues < 50)
        {
            GetCodeSafetySummary.Add(new Run("Mostly compliant, with some improvements recommended.".Loc()) { });
        }
        else
        {
            GetCodeSafetySummary.Add(new Run("Significant non-compliance detected with the CERT standard.".Loc()) { });
            GetCodeSafetySummary.Add(new Run($" {"A thorough review is required.".Loc()}") { });
        }
        GetCodeSafetySummary.Add(new LineBreak());
        GetCodeSafetySummary.Add(new LineBreak());


        GetCodeSafetySummary.Add(CreateNumberBadge(2));
        GetCodeSafetySummary.Add(new Run($"{"MISRA Compliance:".Loc()} "));
        if (nbMisraIssues == 0)
        {
            GetCodeSafetySummary.Add(new Run("Fully compliant with the MISRA standard.".Loc()) { });
        }
        else if (nbMisraIssues < 50)
        {
            GetCodeSafetySummary.Add(new Run("Mostly compliant, with some improvements recommended.".Loc()) { });
        }
        else
        {
            GetCodeSafetySummary.Add(new Run("Significant non-compliance detected with the MISRA standard.".Loc()) { });
            GetCodeSafetySummary.Add(new Run($" {"A thorough review is required.".Loc()}") { });
        }
        GetCodeSafetySummary.Add(new LineBreak());
        GetCodeSafetySummary.Add(new LineBreak());

        GetCodeSafetySummary.Add(CreateNumberBadge(3));
        GetCodeSafetySummary.Add(new Run($"{"CWE Compliance:".Loc()} "));
        if (nbCweIssues == 0)
        {
            GetCodeSafetySummary.Add(new Run("Fully compliant with the CWE standard.".Loc()) { });
        }
        else if (nbCweIssues < 50)
        {
            GetCodeSafetySummary.Add(new Run("Mostly compliant, with some improvements recommended.".Loc()) { });
        }
        else
        {
            GetCodeSafetySummary.Add(new Run("Significant non-compliance detected with the CWE standard.".Loc()) { });
            GetCodeSafetySummary.Add(new Run("A thorough review is required.".Loc()) { });
        }

        GetCodeSafetySummary.Add(new LineBreak());
        GetCodeSafetySummary.Add(new LineBreak());

        // The link entries are separated by line breaks, and the last one has none after it.
        GetCodeSafetySummary.Add(new Run($"{"Useful Links:".Loc()} "));
        GetCodeSafetySummary.Add(new LineBreak());

        // Clickable links
        GetCodeSafetySummary.Add(CreateLink("CERT C++ Secure Coding Standard".Loc(), "https://www.docs.example/documentation/cert-cpp"));
        GetCodeSafetySummary.Add(new LineBreak());
        GetCodeSafetySummary.Add(CreateLink("MISRA C++ 2023 Guidelines".Loc(), "https://www.docs.example/documentation/misra-cpp"));
        GetCodeSafetySummary.Add(new LineBreak());
        GetCodeSafetySummary.Add(CreateLink("CWE - Common Weakness Enumeration".Loc(), "https://www.docs.example/documentation/cwe"));



        return GetCodeSafetySummary;
    }

    /// <summary>
    /// Wraps the text in a padded, rounded Border with the given background, in black wrapping
    /// text, so it can sit inline inside a TextBlock.
    /// </summary>
    private Inline CreateHighlightedText(string text, Brush background)
    {
        return new InlineUIContainer(new Border
        {
            Padding = new Thickness(4, 1, 4, 1),
            Margin = new Thickness(2, 0, 2, 0),
            Background = background,
            CornerRadius = new CornerRadius(3),
            Child = new TextBlock
            {
                Text = text,
                Foreground = Brushes.Black,
                TextWrapping = TextWrapping.Wrap
            }
        });
    }

}
