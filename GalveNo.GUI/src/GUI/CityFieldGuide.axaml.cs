/*
 * Help window for the treemap city view, built around a navigation list and a content area.
 * Selecting a list entry is routed by OnNavSelectionChanged, which matches the entry's exact text,
 * to one page builder. Each builder creates a new scrollable stack of headings, cards and notes in
 * code and swaps it into GuideContentDisplay, so no page keeps state between selections. Shared
 * helpers build the cards, category headers and bullet lines. Tour cards carry buttons that pass a
 * ZenithMetric to the TreemapView given to the constructor and then close the window.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Markup.Xaml;
using System;
using System.Linq;
using GalveNo.API.Treemap;

namespace GalveNo.GUI
{
#pragma warning disable CS8603
#pragma warning disable CS8618
    public partial class CityFieldGuide : Window
    {
        /// <summary>
        /// View that receives tour requests; it is set once in the constructor and read only by the
        /// tour buttons' click handlers, so the window does nothing else with it.
        /// </summary>
        private TreemapView _treemapView;

        /// <summary>
        /// The treemapView argument is stored as-is and is only used later, when a tour button is
        /// clicked.
        /// </summary>
        public CityFieldGuide(TreemapView treemapView)
        {
            // Must run before anything else so that the controls named in the markup, GuideNav and
            // GuideContentDisplay, exist before the lines below use them.
            InitializeComponent();
            _treemapView = treemapView;

            // Fills the content area before the handler is attached, so the window opens on the
            // intro page whatever the list's initial selection is.
            ShowIntro(); // Show the default welcome page
            // Attached after the first page is shown, so only later selection changes reach the
            // handler; any selection made while the markup loads does not rebuild the page.
            GuideNav.SelectionChanged += OnNavSelectionChanged;
        }

        /// <summary>
        /// Dispatches on the selected entry's displayed text, so each list label must match one
        /// case string character for character. For example, selecting "04. Markers" runs
        /// ShowMarkersGuide, while a label such as "4. Markers" matches no case and leaves the
        /// current page on screen.
        /// </summary>
        public void OnNavSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the selection is cleared (SelectedItem null) or the item is not a ListBoxItem,
            // the method returns and the current page stays as it is.
            if (GuideNav.SelectedItem is not ListBoxItem item) return;

            // Logic to swap content based on selection
            switch (item.Content.ToString())
            {
                // Reselecting the same entry rebuilds that page from scratch, because every
                // builder creates new controls instead of reusing earlier ones.
                case "01. The Concept": ShowIntro(); break;
                case "02. Zenith Agent": ShowZenithTours(); break;
                case "03. City Zones": ShowZoneGuide(); break;
                case "04. Markers": ShowMarkersGuide(); break;
                case "05. City Quality Index": ShowCityQualityIndex(); break;
                case "06. Connectors": ShowConnectors(); break;
                case "07. Navigation": ShowNavigation(); break;
                case "08. Toolbox": ShowToolbox(); break;
                case "09. News Paper": ShowCodeNews(); break;
                case "10. Terminal": ShowTerminal(); break;
            }
        }

        /// <summary>
        /// Builds the terminal help page: a gold header block, three feature cards describing
        /// command groups, and a tip box with a left accent bar. The result replaces whatever
        /// GuideContentDisplay showed before.
        /// </summary>
        private void ShowTerminal()
        {
            // With Auto, the vertical scroll bar appears only when the stack is taller than the
            // visible area; the same wrapper is used by every page.
            var scroll = new ScrollViewer { VerticalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Auto };
            // Spacing 25 sets the vertical gap between the header, the cards and the tip box;
            // Margin 20 insets all of them from the content area's edges.
            var stack = new StackPanel { Spacing = 25, Margin = new Thickness(20) };

            // Header Section
            var header = new StackPanel();
            // The page header is three text blocks: title, subtitle and a wrapped lead paragraph.
            // The subtitle's Thickness(0, 5, 0, 15) adds 5 above and 15 below it, which separates
            // it from the paragraph.
            header.Children.Add(new TextBlock { Text = "COMMAND TERMINAL", FontSize = 28, FontWeight = FontWeight.Black, Foreground = Brushes.Gold });
            header.Children.Add(new TextBlock { Text = "Power-User Console for City Management", FontSize = 16, Opacity = 0.8, Margin = new Thickness(0, 5, 0, 15) });
            header.Children.Add(new TextBlock
            {
                Text = "The terminal allows for direct interaction with the city engine. Use it for rapid navigation, filtering zones by quality metrics, and managing visual markers.",
                TextWrapping = TextWrapping.Wrap,
                FontSize = 14
            });
            // The header group goes in first, so it stays at the top, above the cards added after
            // it.
            stack.Children.Add(header);

            // Commands Card
            stack.Children.Add(CreateFeatureCard("⌨️ Core Operations",
                "• goto [name]: Instantly fly the camera to a specific class or method.\n" +
                "• summary: Display a high-level technical report of the current view.\n" +
                "• clear / exit: Clean the console history or close the terminal interface."));

            // Zone Filtering Card
            stack.Children.Add(CreateFeatureCard("🔭 Zone Filtering",
                "Isolate specific architectural sectors using 'zone [type]'. \n" +
                "Supported filters: critical, new, changed, issues, or high issues. This is essential for focusing on the 'Hazard Zones' during a debt review."));

            // Marker Control Card
            stack.Children.Add(CreateFeatureCard("📍 Marker Management",
                "Toggle visual overlays with 'marker [target] [on|off]'. \n" +
                "Targets include: clouds (smog), issues (markers), priority (flags), and modified (frontiers). Use 'all' or 'none' for batch toggling."));

            // Pro-Tip
            var tip = new Border
            {
                Padding = new Thickness(15),
                Background = new SolidColorBrush(Color.Parse("#1A000000")),
                BorderBrush = new SolidColorBrush(Color.Parse("#FFD700")), // Gold
                BorderThickness = new Thickness(1, 0, 0, 0)
            };
            // The title and body of the tip sit in their own stack, because a Border can hold only
            // one child.
            var tipStack = new StackPanel { Spacing = 5 };
            tipStack.Children.Add(new TextBlock { Text = "PRO TIP: KEYBOARD FIRST", FontWeight = FontWeight.Bold, Foreground = Brushes.Gold });
            tipStack.Children.Add(new TextBlock
            {
                Text = "The terminal is the fastest way to navigate during a 'Think-Generate-Review' cycle. Combine it with Zenith Tours for a hybrid automated/manual exploration experience.",
                FontSize = 13,
                TextWrapping = TextWrapping.Wrap,
                Opacity = 0.9
            });
            // Border.Child holds a single element, so the whole tip stack is attached as that
            // child before the border is added to the page.
            tip.Child = tipStack;
            stack.Children.Add(tip);

            // The page is attached to the scroll viewer only after all children are added, and the
            // viewer then replaces the previous page in one assignment.
            scroll.Content = stack;
            // Assigning Content drops the previous page's controls from the window; nothing keeps
            // a reference to them, so switching pages keeps no state behind.
            GuideContentDisplay.Content = scroll;
        }

        /// <summary>
        /// Builds the news page: a header, three feature cards about headline, register and data
        /// panels, a framed data-source box, and an italic centred footer line. It uses the same
        /// scroll-and-stack layout as the other pages.
        /// </summary>
        private void ShowCodeNews()
        {
            var scroll = new ScrollViewer { VerticalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Auto };
            var stack = new StackPanel { Spacing = 25, Margin = new Thickness(20) };

            // Header Section
            var header = new StackPanel();
            // The title brush differs between pages; this one uses Peru, while most others use
            // SkyBlue.
            header.Children.Add(new TextBlock { Text = "THE CODE NEWS", FontSize = 28, FontWeight = FontWeight.Black, Foreground = Brushes.Peru });
            header.Children.Add(new TextBlock { Text = "Your Daily Architectural Briefing", FontSize = 16, Opacity = 0.8, Margin = new Thickness(0, 5, 0, 15) });
            header.Children.Add(new TextBlock
            {
                Text = "The Code News provides a high-level summary of your project's health. It highlights critical failures, tracks technical debt, and monitors the overall system population.",
                TextWrapping = TextWrapping.Wrap,
                FontSize = 14
            });
            stack.Children.Add(header);

            // Info Cards
            stack.Children.Add(CreateFeatureCard("📰 The Main Headline",
                "The headline dynamically updates based on your Quality Gate status. A 'SYSTEM INTEGRITY CRISIS' alert appears when critical gates are breached, demanding immediate attention from the development team."));

            // Each card comes from CreateFeatureCard, which returns a new Border every call; a
            // control can belong to only one parent, so cards are never shared between pages.
            stack.Children.Add(CreateFeatureCard("📋 The Register (Incident Log)",
                "Located on the left, this section tracks hard numbers: Failed Quality Gates, Critical Issues, and the total Technical Debt (e.g., 227d). It serves as your primary risk assessment log."));

            stack.Children.Add(CreateFeatureCard("📊 Quality Data & Outlook",
                "The right-hand panel displays your overall Debt Rating (e.g., Class D) and System Population. It monitors Net Lines of Code and Unit Test Coverage to determine the long-term stability outlook of the city."));

            // Integration Tip
            var infoBox = new Border
            {
                Padding = new Thickness(15),
                Background = new SolidColorBrush(Color.Parse("#1AFFFFFF")),
                CornerRadius = new CornerRadius(8)
            };
            // Spacing 10 separates the box's gold caption from its body text.
            var infoStack = new StackPanel { Spacing = 10 };
            infoStack.Children.Add(new TextBlock { Text = "DATA SOURCE INTEGRITY", FontWeight = FontWeight.Bold, Foreground = Brushes.Gold });
            infoStack.Children.Add(new TextBlock
            {
                Text = "The news is generated directly from your IxlaVel analysis and imported SARIF/Coverage data. Every 'Edition' corresponds to a specific build baseline, allowing you to track the city's evolution over time.",
                FontSize = 13,
                TextWrapping = TextWrapping.Wrap,
                Opacity = 0.9
            });
            // The caption and body reach the page only through the border's single child slot.
            infoBox.Child = infoStack;
            stack.Children.Add(infoBox);

            // Footer Note
            stack.Children.Add(new TextBlock
            {
                Text = "💡 Check the date and edition in the top masthead to ensure you are viewing the most recent analysis of your code base.",
                FontSize = 12,
                HorizontalAlignment = HorizontalAlignment.Center,
                Opacity = 0.7,
                FontStyle = FontStyle.Italic
            });

            // Same final step as every page: the finished stack goes into the scroll viewer, which
            // then replaces the content area.
            scroll.Content = stack;
            GuideContentDisplay.Content = scroll;
        }

        /// <summary>
        /// Builds the toolbox page: a header, three feature cards, and a framed, centred
        /// instruction line.
        /// </summary>
        private void ShowToolbox()
        {
            var scroll = new ScrollViewer { VerticalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Auto };
            var stack = new StackPanel { Spacing = 25, Margin = new Thickness(20) };

            // Header Section
            var header = new StackPanel();
            header.Children.Add(new TextBlock { Text = "TOOLBOX GUIDE", FontSize = 28, FontWeight = FontWeight.Black, Foreground = Brushes.SkyBlue });
            header.Children.Add(new TextBlock { Text = "Available Tools to Improve the City Code", FontSize = 16, Opacity = 0.8, Margin = new Thickness(0, 5, 0, 15) });
            header.Children.Add(new TextBlock
            {
                Text = "Your control panel for maintaining and improving the structural integrity of your Code City. These specialized tools help you analyze, fix, and govern your technical assets efficiently.",
                TextWrapping = TextWrapping.Wrap,
                FontSize = 14
            });
            stack.Children.Add(header);

            // Tool Cards
            stack.Children.Add(CreateFeatureCard("📊 Dashboards & Analytics", "Access the Quality Dashboard for a high-level view and the DSM (Dependency Structure Matrix) to analyze complex component dependencies."));
            stack.Children.Add(CreateFeatureCard("🔍 Exploration & Queries", "Utilize the Issues Explorer to find code violations, Code Insight for deep architectural understanding, and Quality Queries for custom codebase analysis."));
            // These three cards are added in order and show top to bottom below the header.
            stack.Children.Add(CreateFeatureCard("✅ Governance & Refactoring", "Enforce thresholds with Quality Gates, use the Refactoring Assistant for guided structural improvements, and check progress with Quality Code Diff."));

            // Footer Note
            var box = new Border { Padding = new Thickness(15), Background = new SolidColorBrush(Color.Parse("#1AFFFFFF")), CornerRadius = new CornerRadius(8) };
            // The footer holds a single text block, so it is assigned straight to Child without a
            // wrapping stack.
            box.Child = new TextBlock
            {
                Text = "Open the Toolbox from the sidebar to launch these tools.",
                HorizontalAlignment = HorizontalAlignment.Center,
                FontWeight = FontWeight.SemiBold
            };
            stack.Children.Add(box);

            // Shows the toolbox page by replacing the previous content.
            scroll.Content = stack;
            GuideContentDisplay.Content = scroll;
        }

        /// <summary>
        /// Builds the navigation page: a header, three feature cards and a framed reference line.
        /// It uses a tighter spacing than most other pages.
        /// </summary>
        private void ShowNavigation()
        {
            var scroll = new ScrollViewer { VerticalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Auto };
            // Spacing 20 instead of the 25 used by most pages puts this page's sections closer
            // together.
            var stack = new StackPanel { Spacing = 20, Margin = new Thickness(20) };

            // Header Section
            var header = new StackPanel();
            header.Children.Add(new TextBlock { Text = "CITY NAVIGATION", FontSize = 28, FontWeight = FontWeight.Black, Foreground = Brushes.SkyBlue });
            header.Children.Add(new TextBlock { Text = "Mastering the Command Interface", FontSize = 16, Opacity = 0.8, Margin = new Thickness(0, 5, 0, 15) });
            header.Children.Add(new TextBlock
            {
                Text = "Navigate your 3D codebase with precision using these intuitive controls. Smart Code City allows you to glide effortlessly from architectural overviews to the finest code details.",
                TextWrapping = TextWrapping.Wrap,
                FontSize = 14
            });
            stack.Children.Add(header);

            // Core Capabilities
            stack.Children.Add(CreateFeatureCard("🖱️ Smooth Orbit & Zoom", "Seamlessly orbit the camera around specific districts and zoom into different code layers for focused analysis."));
            stack.Children.Add(CreateFeatureCard("🔍 Context-Aware Tools", "Access powerful visual analysis tools instantly, directly from the objects you are examining."));
            stack.Children.Add(CreateFeatureCard("🗺️ Metrics on Demand", "Instantly overlay crucial code metrics on top of the physical city structure for data-driven exploration."));

            // Reference Box
            var box = new Border { Padding = new Thickness(15), Background = new SolidColorBrush(Color.Parse("#1AFFFFFF")), CornerRadius = new CornerRadius(8), Margin = new Thickness(0, 10, 0, 0) };
            // The $ prefix has no placeholders, so the text is shown exactly as written.
            box.Child = new TextBlock
            {
                Text = $"Refer to the details below for specific interaction commands.",
                HorizontalAlignment = HorizontalAlignment.Center,
                FontWeight = FontWeight.SemiBold
            };
            stack.Children.Add(box);

            scroll.Content = stack;
            GuideContentDisplay.Content = scroll;
        }

        /// <summary>
        /// Builds the connectors page: a header, two feature cards about imported reports, a framed
        /// box with a gold caption, and an italic centred footer hint.
        /// </summary>
        private void ShowConnectors()
        {
            var scroll = new ScrollViewer { VerticalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Auto };
            var stack = new StackPanel { Spacing = 25, Margin = new Thickness(20) };

            // Header Section
            var header = new StackPanel();
            header.Children.Add(new TextBlock { Text = "CONNECTORS & DATA INGESTION", FontSize = 28, FontWeight = FontWeight.Black, Foreground = Brushes.SkyBlue });
            header.Children.Add(new TextBlock { Text = "Unified Intelligence from External Analyzers", FontSize = 16, Opacity = 0.8, Margin = new Thickness(0, 5, 0, 15) });
            header.Children.Add(new TextBlock
            {
                Text = "To build a complete architectural picture, Smart Code City connects to your existing CI/CD pipeline. By importing standardized reports, we turn flat logs into 3D structural insights.",
                TextWrapping = TextWrapping.Wrap,
                FontSize = 14
            });
            stack.Children.Add(header);

            // Connector Cards
            stack.Children.Add(CreateFeatureCard("📄 SARIF: The Universal Insight Standard",
                "Import static analysis results from tools like SonarQube, Clang-Tidy, or specialized AdaCore/Rust-Analyzer checkers. SARIF data populates your city with issue markers, 'Smog' hotspots, and risk ratings."));

            // The second card is added after the first, so the two appear in that order under the
            // header.
            stack.Children.Add(CreateFeatureCard("🧪 Coverage: Foundation Strength",
                "Import XML coverage reports from your test suites. In the 3D view, coverage acts as the 'structural reinforcement'—buildings with low coverage may appear visually fragile or highlighted in your 'Cold Red' alert tone."));

            // Security & Tips
            var securityBox = new Border { Padding = new Thickness(15), Background = new SolidColorBrush(Color.Parse("#1AFFFFFF")), CornerRadius = new CornerRadius(8) };
            // Caption and body are stacked with a gap of 10 and wrapped in one border, the same
            // shape as the boxes on the news and quality-index pages.
            var securityStack = new StackPanel { Spacing = 10 };
            securityStack.Children.Add(new TextBlock { Text = "SECURE LOCAL PIPELINE", FontWeight = FontWeight.Bold, Foreground = Brushes.Gold });
            securityStack.Children.Add(new TextBlock
            {
                Text = "All data ingestion occurs strictly on your local analysis engine. Whether you are importing debt from IxlaVel or coverage from a Rust suite, the files are processed entirely within your secure environment.",
                FontSize = 13,
                TextWrapping = TextWrapping.Wrap,
                Opacity = 0.9
            });
            // The stack becomes the border's only child before the border joins the page.
            securityBox.Child = securityStack;
            stack.Children.Add(securityBox);

            // The footer line is a bare text block added straight to the page stack with no
            // border, centred and dimmed to 0.7 opacity.
            stack.Children.Add(new TextBlock
            {
                Text = "💡 Use the 'Import' button in the main toolbar to refresh your city with the latest SARIF and Coverage data.",
                FontSize = 12,
                HorizontalAlignment = HorizontalAlignment.Center,
                Opacity = 0.7,
                FontStyle = FontStyle.Italic
            });

            scroll.Content = stack;
            GuideContentDisplay.Content = scroll;
        }

        /// <summary>
        /// Builds the quality-index page: a header, three metric cards, a framed box with a
        /// caption, and an italic centred tip. It has the same shape as the connectors page.
        /// </summary>
        private void ShowCityQualityIndex()
        {
            var scroll = new ScrollViewer { VerticalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Auto };
            var stack = new StackPanel { Spacing = 25, Margin = new Thickness(20) };

            // Header Section
            var header = new StackPanel();
            header.Children.Add(new TextBlock { Text = "CITY QUALITY INDEX (CQI)", FontSize = 28, FontWeight = FontWeight.Black, Foreground = Brushes.SkyBlue });
            header.Children.Add(new TextBlock { Text = "The Economic Vitality of Your Architecture", FontSize = 16, Opacity = 0.8, Margin = new Thickness(0, 5, 0, 15) });
            header.Children.Add(new TextBlock
            {
                Text = "The CQI is a weighted metric that determines the stability and 'liveability' of a district. Just as a real city tracks infrastructure health, the CQI monitors technical debt and structural integrity.",
                TextWrapping = TextWrapping.Wrap,
                FontSize = 14
            });
            stack.Children.Add(header);

            // Metric Cards
            stack.Children.Add(CreateFeatureCard("📉 Technical Debt & Ratings", "Based on the 'Debt' and 'Rating' columns, this tracks the estimated time required to fix quality gate violations. Ratings from A (Healthy) to E (Critical) determine the visual 'smog' density over a district."));
            // The card descriptions are fixed help text; nothing on this page reads or computes
            // any metric.
            stack.Children.Add(CreateFeatureCard("🏗️ Structural Complexity (CC & MI)", "Utilizing Cyclomatic Complexity (CC) and the Maintainability Index (MI). High CC values create 'Skyscrapers,' while low MI scores trigger the 'Cold Red' or 'Vibrant Orange' alerts you see in the 3D view."));
            stack.Children.Add(CreateFeatureCard("🌱 Coverage & Growth", "Integrated unit test coverage acts as the 'Foundation Strength' of your buildings. New issues added in the current baseline (AddedIssues) act as construction hazards that lower the local CQI."));

            // Footnote
            var box = new Border { Padding = new Thickness(15), Background = new SolidColorBrush(Color.Parse("#1AFFFFFF")), CornerRadius = new CornerRadius(8) };
            // The box's caption and paragraph share one stack so the border can hold both.
            var boxStack = new StackPanel { Spacing = 10 };
            boxStack.Children.Add(new TextBlock { Text = "THE METRIC ENGINE", FontWeight = FontWeight.Bold, Foreground = Brushes.Gold });
            boxStack.Children.Add(new TextBlock
            {
                Text = "The CQI is calculated by aggregating the data shown in your analysis grid (as seen in image_54983d.png). By combining Debt, CC, and Issues into a single score, we help stakeholders like Dana and Lee understand risk at a glance.",
                FontSize = 13,
                TextWrapping = TextWrapping.Wrap,
                Opacity = 0.9
            });
            // Attaching the stack as Child is what makes the caption and paragraph appear inside
            // the framed box.
            box.Child = boxStack;
            stack.Children.Add(box);

            // The closing tip is the last child, so it shows below the framed box.
            stack.Children.Add(new TextBlock
            {
                Text = "💡 Pro Tip: A district with a declining CQI often precedes a spike in production bugs. Use Zenith Tours to investigate districts with 'D' or 'E' ratings immediately.",
                FontSize = 12,
                HorizontalAlignment = HorizontalAlignment.Center,
                Opacity = 0.7,
                FontStyle = FontStyle.Italic
            });

            scroll.Content = stack;
            GuideContentDisplay.Content = scroll;
        }

        /// <summary>
        /// Builds the tour page. It uses CreateTourCard instead of CreateFeatureCard, so each card
        /// gets a button that starts a tour for one ZenithMetric, followed by a tinted note box.
        /// </summary>
        private void ShowZenithTours()
        {
            var scroll = new ScrollViewer { VerticalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Auto };
            var stack = new StackPanel { Spacing = 20, Margin = new Thickness(20) };

            // Header Section
            var header = new StackPanel();
            header.Children.Add(new TextBlock { Text = "ZENITH AI TOURS", FontSize = 28, FontWeight = FontWeight.Black, Foreground = Brushes.MediumPurple });
            header.Children.Add(new TextBlock { Text = "Automated Insights & Animated Explorations", FontSize = 16, Opacity = 0.8, Margin = new Thickness(0, 5, 0, 15) });
            header.Children.Add(new TextBlock
            {
                Text = "Zenith is your tactical guide through the 3D landscape. Select a specialized tour below to have the agent fly you directly to critical code landmarks.",
                TextWrapping = TextWrapping.Wrap,
                FontSize = 14
            });
            stack.Children.Add(header);

            // Tour Selection Cards
            stack.Children.Add(CreateTourCard(
                ZenithMetric.ZenithMetricCC,
                "🚀 The Monolith Tour",
                "Visit the Top 10 Biggest Methods. Zenith highlights buildings where code volume may be impacting maintainability.",
                "Start Tour"));

            // Each call passes its own metric, and the button's click handler captures that value,
            // so the four buttons start four different tours.
            stack.Children.Add(CreateTourCard(
                ZenithMetric.ZenithMetricBuggyMethods,
                "⚠️ Hazard Zone Expedition",
                "Navigate the Top 10 Buggy Methods. Locate areas with high historical churn and frequent defect reports.",
                "Explore Risks"));

            stack.Children.Add(CreateTourCard(
                ZenithMetric.ZenithMetricCyclomaticComplexity,
                "🌀 The Labyrinth Run",
                "Fly through the Top 10 Complex Methods. Zenith explains cyclomatic complexity hotspots that need refactoring.",
                "Analyze Logic"));

            stack.Children.Add(CreateTourCard(
                ZenithMetric.ZenithMetricModifiedMethods,
                "📈 Velocity Walkthrough",
                "See the Top 10 Most Changed Methods. Observe the 'urban growth' of your city in real-time.",
                "View Churn"));

            // Local AI Note
            var box = new Border
            {
                Padding = new Thickness(15),
                Background = new SolidColorBrush(Color.Parse("#1A9570FF")),
                CornerRadius = new CornerRadius(8),
                BorderBrush = new SolidColorBrush(Color.Parse("#339570FF")),
                BorderThickness = new Thickness(1)
            };
            // Horizontal orientation places the emoji to the left of the note text rather than
            // above it.
            var boxStack = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 10 };
            boxStack.Children.Add(new TextBlock { Text = "🤖", FontSize = 20 });
            boxStack.Children.Add(new TextBlock
            {
                Text = "Powered by Local AI: Zenith uses your local LLM server to narrate tours without your code ever leaving your machine.",
                VerticalAlignment = VerticalAlignment.Center,
                FontSize = 12,
                Opacity = 0.9
            });
            // The note border has the same colour as its background but alpha 0x33 instead of 0x1A
            // in the #AARRGGBB form, so the outline is drawn about twice as opaque as the fill.
            box.Child = boxStack;
            stack.Children.Add(box);

            scroll.Content = stack;
            GuideContentDisplay.Content = scroll;
        }
        /// <summary>
        /// Builds an ordinary feature card and then adds an action button to it. Clicking the
        /// button asks the stored TreemapView to start the tour for the given metric and then
        /// closes this window.
        /// </summary>
        private Border CreateTourCard(ZenithMetric metric, string title, string description, string buttonText)
        {
            // The button is added to the card's inner stack rather than to the Border, because a
            // Border has a single child slot that is already taken.
            var card = CreateFeatureCard(title, description);

            // Find the StackPanel inside the Border to add the button
            if (card.Child is StackPanel sp)
            {
                // The button is right-aligned under the description; its Thickness(15, 5) padding
                // means 15 left and right and 5 top and bottom.
                var btn = new Button
                {
                    Content = buttonText,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Padding = new Thickness(15, 5),
                    Background = new SolidColorBrush(Color.Parse("#624DE3")), // Purple accent
                    Foreground = Brushes.White,
                    FontSize = 12,
                    CornerRadius = new CornerRadius(4),
                    Margin = new Thickness(0, 10, 0, 0)
                };

                // The lambda captures metric per call, so a click always uses the metric of the
                // card that owns the button.
                btn.Click += (s, e) => {
                    // Start the selected tour and close the guide
                    _treemapView.StartTourFromGuide(metric);
                    // Close runs after the tour request, so the request reaches the view before
                    // the guide window goes away.
                    this.Close();
                };

                // This relies on CreateFeatureCard returning a Border whose child is a StackPanel;
                // if that shape changed, the type check above would fail and the card would be
                // returned with no button.
                sp.Children.Add(btn);
            }
            // The same Border is returned whether or not a button was added.
            return card;
        }
        /// <summary>
        /// Builds the welcome page that the constructor shows first and that the "01. The Concept"
        /// entry shows again: a header, four feature cards and a framed pointer to the sidebar.
        /// </summary>
        private void ShowIntro()
        {
            var scroll = new ScrollViewer { VerticalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Auto };
            var stack = new StackPanel { Spacing = 25, Margin = new Thickness(20) };

            // Header
            var header = new StackPanel();
            header.Children.Add(new TextBlock { Text = "SMART CODE CITY", FontSize = 28, FontWeight = FontWeight.Black, Foreground = Brushes.SkyBlue });
            header.Children.Add(new TextBlock { Text = "The Command Center for Modern Software Leadership", FontSize = 16, Opacity = 0.8, Margin = new Thickness(0, 5, 0, 15) });
            header.Children.Add(new TextBlock
            {
                Text = "Smart Code City bridges the gap between raw data and strategic decision-making. By transforming analysis into an interactive 3D landscape, we provide an immediate, intuitive understanding of your technical assets.",
                TextWrapping = TextWrapping.Wrap,
                FontSize = 14
            });
            stack.Children.Add(header);

            // Content Cards
            stack.Children.Add(CreateFeatureCard("🏙️ Architectural Districts", "Automatically organize your codebase into logical city zones. Buildings scale by complexity, and footprints reflect importance."));
            stack.Children.Add(CreateFeatureCard("📊 City Quality Index (CQI)", "A single, weighted score that defines the 'economic health' of a district based on coverage, debt, and maintainability."));
            stack.Children.Add(CreateFeatureCard("🔗 Universal Connectors (SARIF)", "Seamlessly ingest data from external tools like SonarQube or specialized Ada/Rust analyzers via the SARIF standard."));
            stack.Children.Add(CreateFeatureCard("🤖 Zenith AI Tours", "Our local agent, Zenith, guides you through the city to find hotspots, explain architectural drift, and suggest refactorings."));

            // Info Box
            var box = new Border { Padding = new Thickness(15), Background = new SolidColorBrush(Color.Parse("#1AFFFFFF")), CornerRadius = new CornerRadius(8) };
            // The text block is set as the border's only child, so no inner stack is needed.
            box.Child = new TextBlock { Text = "Select a category from the sidebar to dive deep into these systems.", HorizontalAlignment = HorizontalAlignment.Center, FontWeight = FontWeight.SemiBold };
            stack.Children.Add(box);

            scroll.Content = stack;
            GuideContentDisplay.Content = scroll;
        }
        /// <summary>
        /// Builds the zones page from category headers and indented bullet lists instead of feature
        /// cards. Each category gets its own heading colour, passed as a hex string to
        /// CreateZoneCategory.
        /// </summary>
        private void ShowZoneGuide()
        {
            // The alias points to the same control as GuideContentDisplay; assigning through it
            // has the same effect as the other pages' direct assignment.
            var contentHost = GuideContentDisplay;
            var scroll = new ScrollViewer { VerticalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Auto };
            var stack = new StackPanel { Spacing = 20, Margin = new Thickness(20) };

            // This page puts its title straight into the stack, at size 22 instead of the 28 used
            // in the other pages' headers.
            stack.Children.Add(new TextBlock { Text = "CITY ZONES: NEIGHBORHOODS OF CODE", FontSize = 22, FontWeight = FontWeight.Bold, Foreground = Brushes.SkyBlue });
            stack.Children.Add(new TextBlock { Text = "The city is divided into functional districts based on code health, age, and size. Use these zones to filter the 3D landscape and focus on specific architectural risks.", TextWrapping = TextWrapping.Wrap, Opacity = 0.8 });

            // 1. Danger & Health
            stack.Children.Add(CreateZoneCategory("🔴 The Red Zones: High Risk & Criticality", "#D32F2F", "These districts represent the 'emergency wards' of your software architecture."));
            // The left margin of 20 indents the bullets under their category heading; each
            // category gets its own indented stack.
            var dangerStack = new StackPanel { Margin = new Thickness(20, 0, 0, 0) };
            dangerStack.Children.Add(CreateZoneDetail("All", "A comprehensive view of every component in the system."));
            dangerStack.Children.Add(CreateZoneDetail("Critical", "Essential components suffering from severe structural issues."));
            dangerStack.Children.Add(CreateZoneDetail("With New Issues", "Fresh violations that require immediate review."));
            stack.Children.Add(dangerStack);

            // 2. Debt & Issues
            stack.Children.Add(CreateZoneCategory("🟠 The Amber Zones: Maintenance & Debt", "#E65100", "Districts where technical debt and quality issues are accumulating."));
            var debtStack = new StackPanel { Margin = new Thickness(20, 0, 0, 0) };
            debtStack.Children.Add(CreateZoneDetail("With High Issues", "Components with a high volume of quality gate failures."));
            debtStack.Children.Add(CreateZoneDetail("With Issues", "Industrial sectors containing known, non-critical debt."));
            stack.Children.Add(debtStack);

            // 3. Time & Growth
            stack.Children.Add(CreateZoneCategory("🟣 The Purple Zones: Temporal Evolution", "#512DA8", "Tracking growth and developer activity over time."));
            var timeStack = new StackPanel { Margin = new Thickness(20, 0, 0, 0) };
            timeStack.Children.Add(CreateZoneDetail("Under Construction", "Recently modified code where logic is currently evolving."));
            timeStack.Children.Add(CreateZoneDetail("New Code", "Freshly created modules expanding the city boundaries."));
            stack.Children.Add(timeStack);

            // 4. Scale & Complexity
            stack.Children.Add(CreateZoneCategory("🔵 The Blue Zones: Structural Scale", "#005096", "Filtering the city based on the physical dimensions of the source code."));
            var scaleStack = new StackPanel { Margin = new Thickness(20, 0, 0, 0) };
            scaleStack.Children.Add(CreateZoneDetail("LOC > 10", "Filters for 'Skyscrapers'—large files with high complexity concentration."));
            stack.Children.Add(scaleStack);

            // The finished page replaces the previous content through the alias.
            scroll.Content = stack;
            contentHost.Content = scroll;
        }

        // Helper methods below...
        private StackPanel CreateZoneCategory(string title, string colorHex, string subtitle)
        {
            // Returns a small stack of coloured title, dim italic subtitle, and a 1-pixel divider
            // line, which the zone page places above each indented bullet list.
            var sp = new StackPanel { Spacing = 5 };
            // The colour string is parsed here and again for the divider, so both get separate
            // brushes; it must be a valid colour text such as "#D32F2F", or the parse fails with
            // an exception.
            sp.Children.Add(new TextBlock { Text = title, FontSize = 18, FontWeight = FontWeight.SemiBold, Foreground = SolidColorBrush.Parse(colorHex) });
            sp.Children.Add(new TextBlock { Text = subtitle, FontSize = 12, Opacity = 0.6, FontStyle = FontStyle.Italic });
            // The divider is a Border with Height 1 and no child; Opacity 0.3 dims the category
            // colour, and Thickness(0, 5) adds 5 above and below it.
            sp.Children.Add(new Border { Height = 1, Background = SolidColorBrush.Parse(colorHex), Opacity = 0.3, Margin = new Thickness(0, 5) });
            return sp;
        }

        /// <summary>
        /// Builds the markers page with the same category-and-bullets layout as the zones page, but
        /// its headers come from CreateMarkerCategory and its bullets from CreateMarkerDetail.
        /// </summary>
        private void ShowMarkersGuide()
        {
            // Same alias pattern as the zones page; it refers to the content area that the page
            // replaces at the end.
            var contentHost = GuideContentDisplay;
            var scroll = new ScrollViewer { VerticalScrollBarVisibility = Avalonia.Controls.Primitives.ScrollBarVisibility.Auto };
            var stack = new StackPanel { Spacing = 20, Margin = new Thickness(20) };

            // Header
            stack.Children.Add(new TextBlock { Text = "CITY MARKERS: THE SIGNAL LAYER", FontSize = 22, FontWeight = FontWeight.Bold, Foreground = Brushes.SkyBlue });
            stack.Children.Add(new TextBlock { Text = "Markers act as floating indicators above specific buildings. They allow you to pinpoint outliers and hotspots without hiding the rest of the city context.", TextWrapping = TextWrapping.Wrap, Opacity = 0.8 });

            // 1. Priority & Hype
            stack.Children.Add(CreateMarkerCategory("🔥 Priority & Impact", "Markers that identify the most important or frequently used components."));
            // The left margin of 20 indents this group's bullets under its heading; the other
            // three groups repeat the pattern.
            var priorityStack = new StackPanel { Margin = new Thickness(20, 0, 0, 0) };
            priorityStack.Children.Add(CreateMarkerDetail("Top Priority", "Identifies critical path components that require high-integrity monitoring."));
            priorityStack.Children.Add(CreateMarkerDetail("Popular", "Highlights 'High-Traffic' classes—those with the most incoming dependencies or frequent access."));
            stack.Children.Add(priorityStack);

            // 2. Issues & Hotspots
            stack.Children.Add(CreateMarkerCategory("☁️ Issues & Hotspots", "Visualizing risk and technical debt through environmental signals."));
            var issuesStack = new StackPanel { Margin = new Thickness(20, 0, 0, 0) };
            issuesStack.Children.Add(CreateMarkerDetail("Hotspots (Cloud)", "Generates 'smog' or cloud layers over districts with high complexity density."));
            issuesStack.Children.Add(CreateMarkerDetail("New Issues", "Floating warning icons above code that failed quality gates in the latest scan."));
            stack.Children.Add(issuesStack);

            // 3. Development & Code Type
            stack.Children.Add(CreateMarkerCategory("🛠️ Code Evolution", "Markers that track the current development velocity and low-level details."));
            var codeStack = new StackPanel { Margin = new Thickness(20, 0, 0, 0) };
            codeStack.Children.Add(CreateMarkerDetail("Low Level Code", "Flags components containing performance-critical or infrastructure-level logic."));
            codeStack.Children.Add(CreateMarkerDetail("New Code", "Sparkling indicators above buildings created in the current baseline."));
            codeStack.Children.Add(CreateMarkerDetail("Modified Code", "Construction markers showing where logic has drifted from the previous version."));
            stack.Children.Add(codeStack);

            // 4. Guides & Frontiers
            stack.Children.Add(CreateMarkerCategory("📐 Architectural Utility", "Structural markers to help visualize system boundaries and limits."));
            var utilityStack = new StackPanel { Margin = new Thickness(20, 0, 0, 0) };
            utilityStack.Children.Add(CreateMarkerDetail("Skyline Limit", "Visualizes the 'Maximum Complexity' ceiling for the current project."));
            utilityStack.Children.Add(CreateMarkerDetail("Parents Frontiers", "Draws visual boundaries around parent namespaces or modules to show encapsulation."));
            stack.Children.Add(utilityStack);

            scroll.Content = stack;
            contentHost.Content = scroll;
        }

        /// <summary>
        /// Marker counterpart of CreateZoneCategory: it takes no colour argument, and every title
        /// is gold with a faint white divider.
        /// </summary>
        private StackPanel CreateMarkerCategory(string title, string subtitle)
        {
            var sp = new StackPanel { Spacing = 5 };
            // The title colour is fixed, so all four marker categories share the same heading
            // colour.
            sp.Children.Add(new TextBlock { Text = title, FontSize = 18, FontWeight = FontWeight.SemiBold, Foreground = Brushes.Gold });
            sp.Children.Add(new TextBlock { Text = subtitle, FontSize = 12, Opacity = 0.6, FontStyle = FontStyle.Italic });
            // White at opacity 0.1 gives a faint 1-pixel rule under each heading.
            sp.Children.Add(new Border { Height = 1, Background = Brushes.White, Opacity = 0.1, Margin = new Thickness(0, 5) });
            return sp;
        }

        /// <summary>
        /// Builds one wrapped bullet line from two runs, a bold "• name: " prefix followed by the
        /// plain description. For example, name "Popular" produces a line that starts with the bold
        /// text "• Popular: ".
        /// </summary>
        private TextBlock CreateMarkerDetail(string name, string description)
        {
            var tb = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 2) };
            // Only this prefix run is bold and LightSkyBlue; the description run keeps the
            // TextBlock's default style.
            tb.Inlines.Add(new Avalonia.Controls.Documents.Run { Text = "• " + name + ": ", FontWeight = FontWeight.Bold, Foreground = Brushes.LightSkyBlue });
            tb.Inlines.Add(new Avalonia.Controls.Documents.Run { Text = description });
            return tb;
        }

        /// <summary>
        /// Same two-run bullet as CreateMarkerDetail, except that the bold prefix gets no colour of
        /// its own and inherits the TextBlock foreground.
        /// </summary>
        private TextBlock CreateZoneDetail(string name, string description)
        {
            var tb = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 2) };
            // The trailing ": " and space are part of the prefix, so the description follows
            // directly with no extra separator.
            tb.Inlines.Add(new Avalonia.Controls.Documents.Run { Text = "• " + name + ": ", FontWeight = FontWeight.Bold });
            tb.Inlines.Add(new Avalonia.Controls.Documents.Run { Text = description });
            return tb;
        }

        /// <summary>
        /// Builds the dark, rounded card used by most pages: a bordered box whose single child is a
        /// StackPanel holding a bold title over a wrapped, dimmed description. CreateTourCard
        /// depends on that StackPanel child to add its button.
        /// </summary>
        private Border CreateFeatureCard(string title, string description)
        {
            // New brushes and a new Border are made on every call, so no two cards share a control
            // or brush instance.
            var card = new Border
            {
                Background = new SolidColorBrush(Color.Parse("#252526")),
                BorderBrush = new SolidColorBrush(Color.Parse("#3F3F46")),
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(4),
                Padding = new Thickness(15)
            };
            // Spacing 8 separates the title from the description; any button added later by
            // CreateTourCard joins this same stack.
            var content = new StackPanel { Spacing = 8 };
            content.Children.Add(new TextBlock { Text = title, FontWeight = FontWeight.Bold, FontSize = 16, Foreground = Brushes.WhiteSmoke });
            // The description wraps to the card width, with opacity 0.7 and a fixed line height of
            // 18 for its 13-point text.
            content.Children.Add(new TextBlock { Text = description, TextWrapping = TextWrapping.Wrap, FontSize = 13, Opacity = 0.7, LineHeight = 18 });
            // The stack is set as the Border's child before the card is returned; callers reach
            // the inner stack only through this Child property.
            card.Child = content;
            return card;
        }
    }
}
