/*
 * Builds the quality-insights dashboard panel. The constructor prepares eight issue sections, maps
 * impact names to icon assets, wires the import and tips buttons, follows language changes and
 * then calls Translate. Translate relabels the static texts and calls PopulateHeader, which reads
 * the main view's DashboardData to fill the project and baseline info grids, the line count, the
 * debt and the rating badges. GetExtraData builds a fire icon and a pin icon for each section;
 * clicking the pin adds or removes the section name in ConfigSettings.PinnedIssues and saves the
 * project. That pinned list, keyed by section names that are also Border control names, drives
 * border backgrounds on hover and the pinned-only filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Styling;
using Avalonia.VisualTree;
using GalveNo.API.Dashboard;
using GalveNo.API.Localization;
using GalveNo.CodeModel;
using GalveNo.Helpers;

namespace GalveNo.GUI.Components
{
    public partial class QualityInsightSummary : UserControl
    {
        /// <summary>
        /// Maps an impact name to the base file name of its icon; GetExtraData appends ".png" and
        /// adds no icon for names missing here, so "Testability" loads "testing.png".
        /// </summary>
        private Dictionary<string, string> impactImages = new();
        private string m_Scope = "Solution";
        private string previouslySelectedScope = "Solution";

        public QualityInsightSummary(MainView mainView)
        {
            // A language change reruns Translate, which also rebuilds the header from the current
            // dashboard data.
            LocalizationService.LanguageChanged += LocalizationService_LanguageChanged;

            InitializeComponent();
            // Must be assigned before the Translate call at the end of the constructor, because
            // Translate reaches PopulateHeader, which dereferences m_MainView.DashboardData.
            m_MainView = mainView;

            // Setup sections
            SetupSection("Critical");
            SetupSection("High");
            SetupSection("Medium");
            SetupSection("DesignHigh");
            SetupSection("DesignMedium");
            SetupSection("ReadabilityLow");
            SetupSection("ReadabilityMedium");
            SetupSection("LongTerm");

            impactImages.Add("Security", "securityimpact");
            impactImages.Add("Readability", "readabilityimpact");
            impactImages.Add("Maintainability", "maintainabilityimpact");
            impactImages.Add("Scalability", "scalabilityimpact");
            impactImages.Add("Reusability", "reusabilityimpact");
            impactImages.Add("Testability", "testing");
            impactImages.Add("Reliability", "reliabilityimpact");

            ImportCoverageButton.Click += ImportCoverageButton_Click;
            ImportIssuesButton.Click += ImportIssuesButton_Click;
            TipsButton.Click += TipsButton_Click1;

            // Beyond setting the texts, this first call also fills the header, so the panel shows
            // data as soon as it is constructed.
            Translate();
        }

        /// <summary>
        /// Shows a new TipsWindow inside the main view's modal overlay. If either the overlay or
        /// the presenter is null, it returns and nothing is shown.
        /// </summary>
        public void ShowTipsWindow()
        {
            var tipsWindow = new TipsWindow();

            var modalOverlay = m_MainView.ModalOverlay;
            var modalPresenter = m_MainView.ModalContentPresenter;

            if (modalOverlay == null || modalPresenter == null)
                return;

            // The handler captures the same overlay and presenter that opened the window, so
            // closing hides that overlay and clears its content, leaving it empty for the next
            // call.
            tipsWindow.CloseRequested += () =>
            {
                modalOverlay.IsVisible = false;
                modalPresenter.Content = null;
            };

            // The content is set before the overlay is made visible, so the overlay never appears
            // without the tips window in it.
            modalPresenter.Content = tipsWindow;
            modalOverlay.IsVisible = true;
        }

        private void TipsButton_Click1(object sender, RoutedEventArgs e)
        {
            ShowTipsWindow();
        }

        private void TipsButton_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            ShowTipsWindow();
        }

        private void ImportIssuesButton_Click(object sender, RoutedEventArgs e)
        {
            m_MainView.ShowIssuesConfig();
        }

        private void ImportCoverageButton_Click(object sender, RoutedEventArgs e)
        {
            m_MainView.ShowCoverageConfig();
        }

        private void LocalizationService_LanguageChanged()
        {
            Translate();
        }

        /// <summary>
        /// Sets each label from its localization key. The fix names appear twice, once in the
        /// summary and once as section headers, and those two labels share one key. All eight
        /// how-to labels use the single "HowToFix" key.
        /// </summary>
        public void Translate()
        {
            ImportCoverageButtonText.Text = Localization.Loc("ImportCoverageData");
            ImportIssuesButtonText.Text = Localization.Loc("ImportExternalToolsIssues");

            QualityInsightsLabel.Text = Localization.Loc("QualityInsights");
            QualityInsightsDescription.Text = Localization.Loc("QualityInsightsDescription");
            TechnicalDebtLabel.Text = Localization.Loc("TechnicalDebt");
            LOCLabel.Text = Localization.Loc("LOC:");
            CriticalFixLabel.Text = Localization.Loc("CriticalPriorityFix");
            HighFixLabel.Text = Localization.Loc("HighPriorityFix");
            DesignHighFixLabel.Text = Localization.Loc("DesignFixHigh");
            MediumFixLabel.Text = Localization.Loc("MediumPriorityFix");
            DesignMediumFixLabel.Text = Localization.Loc("DesignFixMedium");
            LongTermLabel.Text = Localization.Loc("LongTermQuality");
            MediumReadability.Text = Localization.Loc("ReadabilityMedium");
            LowReadability.Text = Localization.Loc("ReadabilityLow");

            CriticalFixSectionLabel.Text = Localization.Loc("CriticalPriorityFix");
            HighFixSectionLabel.Text = Localization.Loc("HighPriorityFix");
            DesignHighFixSectionLabel.Text = Localization.Loc("DesignFixHigh");
            MediumFixSectionLabel.Text = Localization.Loc("MediumPriorityFix");
            DesignMediumFixSectionLabel.Text = Localization.Loc("DesignFixMedium");
            LongTermFixSectionLabel.Text = Localization.Loc("LongTermQuality");
            ReadabilityMediumFixSectionLabel.Text = Localization.Loc("ReadabilityMedium");
            ReadabilityLowFixSectionLabel.Text = Localization.Loc("ReadabilityLow");

            CriticalFixHowLabel.Text = Localization.Loc("HowToFix");
            HighFixHowLabel.Text = Localization.Loc("HowToFix");
            DesignHighFixHowLabel.Text = Localization.Loc("HowToFix");
            MediumFixHowLabel.Text = Localization.Loc("HowToFix");
            DesignMediumFixHowLabel.Text = Localization.Loc("HowToFix");
            LongTermFixHowLabel.Text = Localization.Loc("HowToFix");
            ReadabilityMediumFixHowLabel.Text = Localization.Loc("HowToFix");
            ReadabilityLowFixHowLabel.Text = Localization.Loc("HowToFix");

            ProjectInfoLabel.Text = Localization.Loc("Project Info");
            BaselineProjectInfoLabel.Text = Localization.Loc("Baseline project info");

            // The header mixes localized prefixes with data runs, so it is rebuilt on every
            // language change rather than only relabeled.
            PopulateHeader();
        }

        private void NewScopeButton_Click(object sender, RoutedEventArgs e)
        {
            m_MainView.ShowScopes();
        }

        private void ScopeComboBox_SelectionChanged(
            object? sender,
            Avalonia.Controls.SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the scope flyout from the names of the configured scopes, keeping their list
        /// order.
        /// </summary>
        private void ConfigSettings_ScopesChanged(object sender, EventArgs e)
        {
            PopulateScopeFlyout(m_MainView.ConfigSettings.Scopes.Select(s => s.Name).ToList());
        }

        private void RefactorMethods_PointerPressed(object sender, PointerPressedEventArgs e)
        {
            m_MainView.ShowAdvice();
        }

        private void ShowQuery(object sender, PointerPressedEventArgs e)
        {
            GoToQuery(sender);
        }

        /// <summary>
        /// Acts only when the sender is a TextBlock whose Tag holds an InsightAction. Any other
        /// sender is ignored, so the Tag set on the action text is what carries the query to the
        /// main view.
        /// </summary>
        private void GoToQuery(object sender)
        {
            if (sender is TextBlock textBlock &&
                textBlock.Tag is InsightAction insightAction)
            {
                m_MainView.ShowGeneratedQuery(insightAction.Query);
            }
        }

        /// <summary>
        /// Both grids are cleared first, so repeated calls do not stack rows. Rows 0 to 2 hold the
        /// project name, the analysis date with its relative time, and the analyzer product and
        /// version.
        /// </summary>
        private void PopulateProjectDescription(DashboardData dashboardData)
        {
            DashboardSummary dashboardSummary = dashboardData.DashboardSummary;

            NewSummaryGrid.Children.Clear();
            OldSummaryGrid.Children.Clear();

            AddSummaryRow(NewSummaryGrid, 0,
                Localization.Loc("ProjectName") + " : ",
                dashboardSummary.ProjectName,
                Brushes.Black);

            AddSummaryRow(NewSummaryGrid, 1,
                Localization.Loc("AnalysisDate") + " : ",
                dashboardSummary.AnalysisDateDesc + " "
                + dashboardSummary.SinceWhenStringFormatted,
                Brushes.Black);

            AddSummaryRow(NewSummaryGrid, 2,
                Localization.Loc("AnalyzedBy") + " : ",
                " " + dashboardSummary.Product + " v" + dashboardSummary.Version,
                Brushes.DarkGray);

            // The baseline grid is filled only in compare mode. Otherwise the grid and its heading
            // label are hidden.
            if (dashboardSummary.IsComparing)
            {
                AddSummaryRow(OldSummaryGrid, 0,
                    Localization.Loc("Baseline") + " : ",
                    dashboardSummary.BaseProjectName,
                    Brushes.Black);

                AddSummaryRow(OldSummaryGrid, 1,
                    Localization.Loc("AnalysisDate") + " : ",
                    dashboardSummary.BaseAnalysisDateDesc + " "
                    + dashboardSummary.BaseSinceWhenStringFormatted,
                    Brushes.Black);

                AddSummaryRow(OldSummaryGrid, 2,
                    Localization.Loc("AnalyzedBy") + " : ",
                    " " + dashboardSummary.Product + " v" + dashboardSummary.Version,
                    Brushes.DarkGray);
            }
            else
            {
                OldSummaryGrid.IsVisible = false;
                BaselineProjectInfoLabel.IsVisible = false;
            }
        }

        /// <summary>
        /// Puts the label in column 0 and the value in column 1 of the given row. The grid's own
        /// row and column definitions decide where these cells land.
        /// </summary>
        private void AddSummaryRow(
            Grid grid,
            int row,
            string label,
            string value,
            IBrush valueBrush)
        {
            var labelBlock = new TextBlock
            {
                Text = label,
                Foreground = Brushes.DarkGray,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetRow(labelBlock, row);
            Grid.SetColumn(labelBlock, 0);
            grid.Children.Add(labelBlock);

            var valueBlock = new TextBlock
            {
                Text = value,
                Foreground = Brushes.DarkGray,
                VerticalAlignment = VerticalAlignment.Center
            };
            Grid.SetRow(valueBlock, row);
            Grid.SetColumn(valueBlock, 1);
            grid.Children.Add(valueBlock);
        }

        /// <summary>
        /// Reads the summary and the issues from m_MainView.DashboardData, which must be non-null
        /// along with both of its parts.
        /// </summary>
        private void PopulateHeader()
        {
            DashboardSummary dashboardSummary =
                m_MainView.DashboardData.DashboardSummary;

            PopulateProjectDescription(m_MainView.DashboardData);

            DashboardIssues dashboardIssues =
                m_MainView.DashboardData.DashboardIssues;

            // StringHelper formats the line count for display.
            LOC.Text = StringHelper.GetFormattedNumber(dashboardSummary.Loc);

            string debtRating = dashboardIssues.DebtRating;
            string debt = dashboardIssues.Debt;
            string costToReach = dashboardIssues.CostToReachBetterRating;

            // Clearing first makes the rebuild idempotent, so the Translate calls made on each
            // language change never duplicate runs.
            Debt.Inlines!.Clear();
            Debt.Inlines!.Add(new Run(Localization.Loc("Debt") + " "));
            Debt.Inlines!.Add(new Run(debt));

            // In compare mode, the inlines DiffHelper builds from DebtDiff, with the arguments
            // shown, follow the debt after a space.
            if (dashboardSummary.IsComparing)
            {
                string diff = dashboardIssues.DebtDiff;
                Debt.Inlines!.Add(new Run(" "));
                Debt.Inlines!.AddRange(
                    DiffHelper.GetDiffInfo(
                            diff,
                            DiffEvolutionKind.OldOrNew,
                            14,
                            true));
            }

            Rating.Inlines!.Clear();
            Rating.Inlines!.Add(new Run(
                Localization.Loc("Rating") + " "));

            // The spaces around the rating pad its background into a badge. ColorsManager chooses
            // the back and fore colors from the rating string.
            Rating.Inlines!.Add(new Run(" " + debtRating + " ")
            {
                FontSize = 20,
                Background = ColorsManager.DebtBackColor(debtRating),
                Foreground = ColorsManager.DebtForeColor(debtRating),
                FontWeight = FontWeight.SemiBold
            });

            // Only a rating other than "A" gets the cost text and the next-better badge. For
            // example, rating "C", cost "3d" and better rating "B" give the runs "Rating ", " C ",
            // " 3d  " followed by the cost-to-reach text, then " B ".
            if (debtRating != "A")
            {
                Rating.Inlines!.Add(new Run(
                    " " + costToReach + "  "
                    + Localization.Loc("CostToReach") + " "));

                string ratingAbove =
                    dashboardIssues.DebtBetterRating;

                Rating.Inlines!.Add(new Run(" " + ratingAbove + " ")
                {
                    FontSize = 17,
                    Background = ColorsManager
                        .DebtBackColor(ratingAbove),
                    Foreground = ColorsManager
                        .DebtForeColor(ratingAbove),
                    FontWeight = FontWeight.SemiBold
                });
            }
        }

        /// <summary>
        /// Returns two inline containers, the fire icon followed by the pin icon. The fire icon's
        /// tooltip lists the effort to resolve the issues and one row per impact. The pin icon
        /// carries the section name as its Tag and toggles pinning. If the section is already
        /// pinned, the Border named after it gets the pinned background.
        /// </summary>
        private List<Inline> GetExtraData(
            string issueSection,
            string debt,
            params (string Name, string Description)[] impacts)
        {
            List<Inline> inlines = new();

            string impactStr =
                Localization.Loc("Impact");

            if (m_MainView.ConfigSettings.PinnedIssues.Contains(issueSection))
            {
                // The section name is also the Border's control name. The null check leaves the
                // background alone when no control of that name is found.
                var border = this.FindControl<Border>(issueSection);
                if (border != null)
                {
                    border.Background = new SolidColorBrush(
                        Avalonia.Media.Color.Parse("#8B3A3A"));
                }
            }

            Image fireImage = new Image
            {
                Source = LoadAssetBitmap("criticalimpact.png"),
                Width = 16,
                Height = 16,
                Margin = new Avalonia.Thickness(5, 0, 4, 0),
                VerticalAlignment = VerticalAlignment.Center
            };

            inlines.Add(new InlineUIContainer
            {
                Child = fireImage
            });

            // Starts as a pin with the pin tooltip; the check below swaps in the Unpin bitmap and
            // the unpin tooltip when the section is already pinned.
            Image pinImage = new Image
            {
                Source = LoadAssetBitmap("FlagRed.png"),
                Width = 16,
                Height = 16,
                Margin = new Avalonia.Thickness(0, 0, 5, 0),
                VerticalAlignment = VerticalAlignment.Center
            };

            ToolTip.SetTip(pinImage,
                Localization.Loc(
                    "PinTheseIssuesAsHighPriority"));

            if (m_MainView.ConfigSettings
                .PinnedIssues.Contains(issueSection))
            {
                pinImage.Source = BitmapManager.Unpin;
                ToolTip.SetTip(pinImage,
                    Localization.Loc("UnPinTheseIssues"));
            }

            pinImage.PointerPressed +=
                PinImage_OnClick;

            // PinImage_OnClick reads this Tag to know which section to toggle, and
            // ApplyPinnedFilter uses it to find the section's border.
            pinImage.Tag = issueSection;

            StackPanel panel =
                new StackPanel { Orientation = Orientation.Vertical };

            // The panel is empty here, so inserting at index 0 and then 1 places the effort
            // caption above the bold debt text, ahead of the impact rows added below.
            panel.Children.Insert(
                0,
                new TextBlock
                {
                    Text = Localization.Loc(
                        "EffortToResolveIssues") + ":",
                    Margin = new Avalonia.Thickness(0, 0, 0, 4)
                });

            panel.Children.Insert(
                1,
                new TextBlock
                {
                    Text = debt,
                    FontWeight = FontWeight.Bold,
                    Margin = new Avalonia.Thickness(0, 0, 0, 8)
                });

            // Each impact adds one row. With no impacts passed, the tooltip shows only the two
            // effort lines.
            foreach (var impact in impacts)
            {
                string name = impact.Name;
                string description = impact.Description;

                StackPanel rowPanel =
                    new StackPanel
                    {
                        Orientation = Orientation.Horizontal,
                        Margin = new Avalonia.Thickness(
                            0, 2, 0, 2)
                    };

                if (impactImages.TryGetValue(
                    name, out string imageBaseName))
                {
                    Image image = new Image
                    {
                        Source = LoadAssetBitmap(
                            imageBaseName + ".png"),
                        Width = 16,
                        Height = 16,
                        Margin = new Avalonia.Thickness(
                            0, 0, 4, 0)
                    };

                    rowPanel.Children.Add(image);
                }

                TextBlock prefix = new TextBlock();
                prefix.VerticalAlignment =
                    VerticalAlignment.Center;

                // The impact name serves both as the impactImages key and as the localization key
                // for its display text.
                prefix.Inlines!.Add(new Run(
                    Localization.Loc(name)
                    + " " + impactStr + ": "));

                prefix.Inlines!.Add(new Run(
                    description)
                    {
                        FontWeight = FontWeight.SemiBold
                    });

                rowPanel.Children.Add(prefix);

                panel.Children.Add(rowPanel);
            }

            // The tooltip is attached only after all impact rows have been added to the panel.
            ToolTip.SetTip(fireImage, panel);

            inlines.Add(new InlineUIContainer
            {
                Child = pinImage
            });

            return inlines;
        }

        /// <summary>
        /// Toggles the section named by the image's Tag in PinnedIssues and saves the project
        /// straight away. It then swaps the icon and tooltip and recolors the matching Border. The
        /// press is marked handled only when that border exists; otherwise it keeps bubbling.
        /// </summary>
        private void PinImage_OnClick(
            object sender,
            PointerPressedEventArgs e)
        {
            if (sender is Image image &&
                image.Tag is string issueSection)
            {
                // Adding only when the name is absent keeps at most one entry per section, so the
                // Remove in the other branch clears it completely.
                if (!m_MainView.ConfigSettings
                    .PinnedIssues.Contains(issueSection))
                {
                    m_MainView.ConfigSettings
                        .PinnedIssues.Add(issueSection);

                    m_MainView.SaveProject(true);

                    image.Source =
                        BitmapManager.Unpin;

                    ToolTip.SetTip(image,
                        Localization
                        .Loc("UnPinTheseIssues"));

                    var border =
                        this.FindControl<Border>(
                            issueSection);

                    if (border != null)
                    {
                        border.Background =
                            new SolidColorBrush(
                                Avalonia.Media.Color.Parse(
                                    "#8B3A3A"));

                        e.Handled = true;
                    }
                }
                else
                {
                    // Remove drops the first matching entry; with the guarded add above, that is
                    // the only one.
                    m_MainView.ConfigSettings
                        .PinnedIssues.Remove(issueSection);

                    m_MainView.SaveProject(true);

                    image.Source =
                        BitmapManager.Pin;

                    ToolTip.SetTip(image,
                        Localization.Loc(
                            "PinTheseIssuesAsHighPriority"));

                    var border =
                        this.FindControl<Border>(
                            issueSection);

                    if (border != null)
                    {
                        border.Background =
                            Brushes.Transparent;

                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// On hover, the border's Name is looked up in PinnedIssues. A pinned border gets a pinned
        /// color that depends on the theme. Any other border gets the FeatureItemHoverBackground
        /// resource when that resource is a SolidColorBrush, and a theme-dependent fallback color
        /// when it is not.
        /// </summary>
        private void Border_PointerEntered(object sender, PointerEventArgs e)
        {
            if (sender is Border border)
            {
                // Only an explicitly requested Dark variant counts as dark; Default or Light give
                // the light colors.
                var isDarkMode = Avalonia.Application.Current?.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark;

                if (m_MainView.ConfigSettings.PinnedIssues.Contains(border.Name))
                {
                    var overlayColor = isDarkMode
                                ? Avalonia.Media.Color.Parse("#8B3A3A")
                                : Avalonia.Media.Color.Parse("#eca3a3");

                    border.Background = new SolidColorBrush(overlayColor);
                }
                else
                {
                    border.Background =
                            Avalonia.Application.Current?.FindResource("FeatureItemHoverBackground") is SolidColorBrush brush
                                ? brush
                                : new SolidColorBrush(
                                    isDarkMode
                                        ? Avalonia.Media.Color.Parse("#3A3A44")
                                        : Avalonia.Media.Color.Parse("#EAEAF2"));
                }
            }
        }

        /// <summary>
        /// Walks every Image in the visual tree. Images with a string Tag are the pin icons, and
        /// each one's nearest Border ancestor is shown or hidden. For example, with showOnlyPinned
        /// true and PinnedIssues holding only "High", the border around the "High" pin stays
        /// visible and the one around the "Critical" pin is hidden. With false, every such border
        /// is shown again.
        /// </summary>
        private void ApplyPinnedFilter(bool showOnlyPinned)
        {
            List<string> pinnedIssues = m_MainView.ConfigSettings.PinnedIssues;

            foreach (Image warningImage in
                     this.GetVisualDescendants().OfType<Image>())
            {
                // Images without a string Tag, such as the fire and impact icons, do not identify
                // a section and are skipped.
                if (warningImage.Tag is not string issueId)
                    continue;

                // Visual ancestors are listed from the parent upward, so FirstOrDefault picks the
                // nearest enclosing Border.
                Border? parentBorder =
                    warningImage
                        .GetVisualAncestors()
                        .OfType<Border>()
                        .FirstOrDefault();

                if (parentBorder == null)
                    continue;

                bool isPinned = pinnedIssues.Contains(issueId);

                parentBorder.IsVisible =
                    !showOnlyPinned || isPinned;
            }
        }

        /// <summary>
        /// Reads the toggle's current state, so this one handler both filters and restores. Its
        /// label always offers the opposite view.
        /// </summary>
        private void PinnedIssuesToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            if (PinnedIssuesToggleButton.IsChecked!.Value)
            {
                ApplyPinnedFilter(true);
                PinnedIssuesText.Text = "Show All Issues";
            }
            else
            {
                ApplyPinnedFilter(false);
                PinnedIssuesText.Text = "Show Only Flagged Issues";
            }
        }

        /// <summary>
        /// Unchecking shows every section again and resets the label to offer the flagged-only
        /// view.
        /// </summary>
        private void PinnedIssuesToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            ApplyPinnedFilter(false);
            PinnedIssuesText.Text = "Show Only Flagged Issues";

        }

        /// <summary>
        /// Restores the resting background when the pointer leaves: transparent for unpinned
        /// sections, and for pinned ones the same pinned color that GetExtraData and
        /// PinImage_OnClick set.
        /// </summary>
        private void Border_PointerExited(object sender, PointerEventArgs e)
        {
            if (sender is Border border)
            {
                if (!m_MainView.ConfigSettings.PinnedIssues.Contains(border.Name))
                    border.Background = Brushes.Transparent;
                else
                    border.Background = new SolidColorBrush(Avalonia.Media.Color.Parse("#8B3A3A"));
            }
        }
    }
}
