/*
 * Fills a newspaper-style dashboard view from a DashboardData snapshot. UpdateNewsData is the main
 * entry point: it writes the gate, rule, issue and summary figures into named controls, calls
 * UpdateStoryText for the three story columns, and picks a headline and weather line through
 * GenerateHeadline and GenerateWeather. It then colours the rank box from the debt rating. A null
 * DebtRating is treated as "A" everywhere. SetStoryImage is independent of the data flow and can
 * be called at any time.
 */
using System;
using Avalonia.Controls;
using GalveNo.API.Dashboard;
using GalveNo.Helpers;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Collections;
using Avalonia.Controls.Documents;

namespace GalveNo.GUI.Components;

public partial class NewsPaper : UserControl
{
    public NewsPaper()
    {
        // Loads the XAML layout, so it must run before any update method touches the named
        // controls.
        InitializeComponent();
    }
    
    public void SetStoryImage(Bitmap bmp)
    {
        // The image is looked up by name, so a missing control is skipped quietly rather than
        // throwing.
        var articleImage = this.FindControl<Image>("ArticleImage");
        if (articleImage is not null)
        {
            articleImage.Source = bmp;
        }
    }
    
    /// <summary>
    /// Rules are checked in order and the first match wins. With no failures, 1,200,000 lines and
    /// rating "D", the result is the million-line headline, because that check comes before the
    /// debt check. An unrecognised rating with no warnings falls through to the last line.
    /// </summary>
    private string GenerateHeadline(DashboardData data)
    {
        var fails = data.DashboardGates.FailGates.Count;
        var warns = data.DashboardGates.WarnGates.Count;
        // Upper-casing lets "e" or "c" match the letter comparisons below.
        var debtClass = data.DashboardIssues.DebtRating?.ToUpper() ?? "A";

        // A rating of "E" counts as a crisis here even with zero failed gates, unlike in
        // GenerateWeather.
        if (fails > 0 || debtClass == "E")
            return "SYSTEM INTEGRITY CRISIS: CRITICAL GATES BREACHED";
        if (data.DashboardSummary.Loc > 1_000_000 && fails == 0) 
            return "MEGALOPOLIS: SYSTEM REACHES MILLION-LINE MILESTONE";
        if (warns > 0 || debtClass == "D" || debtClass == "C" ) 
            return "ARCHITECTURAL TURMOIL: TECHNICAL DEBT ON THE RISE";
        if (debtClass == "A" || debtClass == "B") 
            return "ZENITH ATTAINED: ARCHITECTURE DECLARED STABLE";

        return "THE PROJECT DAILY: SYSTEM ANALYSIS IN PROGRESS";
    }

    /// <summary>
    /// Uses the same inputs as GenerateHeadline but a different ladder: "E" gives rain rather than
    /// storms, and line count plays no part.
    /// </summary>
    private string GenerateWeather(DashboardData data)
    {
        var fails = data.DashboardGates.FailGates.Count;
        var warns = data.DashboardGates.WarnGates.Count;
        var debtClass = data.DashboardIssues.DebtRating?.ToUpper() ?? "A";

        if (fails > 0) 
            return "⛈️ SEVERE THUNDERSTORMS: GATES BREACHED IN MULTIPLE SECTORS";
        if (warns > 0 || debtClass == "D" || debtClass == "E") 
            return "🌧️ SCATTERED ERRORS WITH A CHANCE OF REGRESSION";
        if (debtClass == "C") 
            return "☁️ OVERCAST: ARCHITECTURAL DEBT LINGERING IN THE AREA";
        if (debtClass == "A" || debtClass == "B") 
            return "☀️ CLEAR SKIES: VITAL SIGNS OPTIMAL ACROSS THE GRID";
        
        return "🌫️ FOGGY: SYSTEM METRICS CURRENTLY INDETERMINATE";
    }
    
    /// <summary>
    /// Public and also called from UpdateNewsData. The first column is rebuilt through
    /// ApplyDropCap, while the other two simply replace their Text.
    /// </summary>
    public void UpdateStoryText(DashboardData data)
    {
        // Unlike the generators, the rating is not upper-cased here, so a lowercase rating appears
        // as given in "Rank x".
        var debtClass = data.DashboardIssues.DebtRating ?? "A";
        var loc = data.DashboardSummary.Loc.GetFormattedNumber();
        var critIssues = data.DashboardIssues.Criticalissues;
    
        // Сюжет статьи генерируется динамически
        if (data.DashboardGates.FailGates.Count > 0)
        {
            string col1 = $"Emergency protocols have been enacted as the system faces {data.DashboardGates.FailGates.Count} quality gate failures. The architectural integrity of the core modules is currently under intense scrutiny by the lead developers.";
            ApplyDropCap(StoryCol1, col1);
        }
        else
        {
            string col1 = $"In what analysts are calling a 'Technical Triumph', the engine has maintained its Rank {debtClass} status despite the system growing to {loc} lines of code. This stability has paved the way for unprecedented expansion in the core modules.";
            ApplyDropCap(StoryCol1, col1);
        }
    
        if (critIssues > 0)
        {
            StoryCol2.Text = $"However, the record shows {critIssues} critical issues still haunting the shadows of the lower layers. Engineers report that while the 3D visualization helps spot these anomalies, the road to a zero-debt future remains challenging.";
        }
        else
        {
            StoryCol2.Text = "Lead architects reported that by utilizing the new 3D visualization markers, the team was able to spot potential debt before it reached the production branch. This visual-first approach has ensured a clean path for the upcoming feature releases.";
        }
    
        StoryCol3.Text = $"\"The code finally speaks to us,\" noted one contributor. As the city continues to house {data.DashboardSummary.NbTypes} types and {data.DashboardSummary.NbMethods} methods, the focus shifts now toward sustainable growth and the integration of semantic data to ensure foundations remain rock-solid.";
    }
    
    /// <summary>
    /// Splits the text into a 32-point black-weight first character and a plain run holding the
    /// rest. The text must be non-empty, or indexing the first character throws; both callers pass
    /// long literal sentences.
    /// </summary>
    private void ApplyDropCap(TextBlock textBlock, string originalText)
    {
        var firstLetter = originalText[0].ToString();
        var restOfText = originalText.Substring(1);

        // Очищаем текстовый блок
        textBlock.Inlines!.Clear();

        // Создаем большую букву
        var dropCapSpan = new Span()
        {
            FontSize = 32, // Увеличенный размер шрифта
            FontWeight = FontWeight.Black
        };
        dropCapSpan.Inlines.Add(new Run { Text = firstLetter });

        // Формируем новый блок: [Большая буква][Обычный текст]
        textBlock.Inlines.Add(dropCapSpan);
        textBlock.Inlines.Add(new Run { Text = restOfText });
    }
    
    public void UpdateNewsData(DashboardData data)
    {
        // 1. Gate Status (Если есть хоть 1 нарушение, то ворота сломаны)
        var hardFails = data.DashboardGates.FailGates.Count;
        var warns = data.DashboardGates.WarnGates.Count;
        var passes = data.DashboardGates.PassGates.Count;
        // Gives the denominator of the summary. For example, 3 passing, 1 warning and 0 failing
        // gates shows "⚠️ WARNING (3/4)".
        var totalGates = hardFails + warns + passes;
        
        // Failures take precedence over warnings, so any hard failure shows red whatever the
        // warning count.
        if (hardFails > 0) 
        {
            GateSummaryText.Text = $"🛑 FAILED ({passes}/{totalGates})";
            GateSummaryText.Foreground = Brushes.Red;
        }
        else if (warns > 0) 
        {
            GateSummaryText.Text = $"⚠️ WARNING ({passes}/{totalGates})";
            GateSummaryText.Foreground = Brushes.DarkOrange;
        }
        else
        {
            GateSummaryText.Text = $"✅ PASSED ({passes}/{totalGates})";
            GateSummaryText.Foreground = Brushes.DarkGreen;
        }
        
        PassedRulesText.Text = data.DashboardRules.PassRules.GetFormattedNumber();
        WarnRulesText.Text = data.DashboardRules.WarnRules.GetFormattedNumber();
        CriticalRulesText.Text = data.DashboardRules.CriticalRules.GetFormattedNumber();
        
        var totalRules = data.DashboardRules.PassRules + data.DashboardRules.WarnRules + data.DashboardRules.CriticalRules;
        
        // Guards against dividing by zero. When there are no rules, ComplianceRateText keeps
        // whatever it showed before.
        if (totalRules > 0)
        {
            // Example: 45 passed, 3 warned and 2 critical give 45 / 50 * 100 = 90, displayed as
            // "90%".
            var rate = ((double)data.DashboardRules.PassRules / totalRules) * 100;
            ComplianceRateText.Text = $"{Math.Round(rate, 1)}%";
        }
        
        // The story runs after the counters are set, but it reads only from data, so the order
        // between them does not matter.
        UpdateStoryText(data);
        
        // 4. Gate Details
        GateDetailsText.Text = $"Analysis complete. Found {passes} passing metrics, {warns} warnings, and {hardFails} critical failures.";
        
        // 5. Issues & Debt
        CriticalCount.Text = data.DashboardIssues.Criticalissues.ToString();
        HighCount.Text = data.DashboardIssues.Highissues.ToString();
        DebtValue.Text = data.DashboardIssues.Debt;
        
        // 6. Summary Stats
        NbProjectsText.Text = data.DashboardSummary.NbProjects.ToString("N0");
        NbTypesText.Text = data.DashboardSummary.NbTypes.ToString("N0");
        NbMethodsText.Text = data.DashboardSummary.NbMethods.ToString("N0");
        LocText.Text = data.DashboardSummary.Loc.ToString("N0");
        // Coverage is shown as stored, with a percent sign appended and no rounding.
        CoverageText.Text = $"{data.DashboardSummary.PercentageCoverage}%";
        
        MainHeadline.Text = GenerateHeadline(data);

        if (data.DashboardGates.FailGates.Count > 0)
            MainHeadline.Foreground = Brushes.DarkRed;
        else
            MainHeadline.Foreground = Brushes.Black;
        
        // --- ДИНАМИКА ---
        
        // Погода и название рубрики
        MiniTitle.Text = GenerateWeather(data);
        
        // Логика Рейтинга (Debt Class)
        var debtClass = data.DashboardIssues.DebtRating ?? "A";
        // Gray is the fallback for any rating outside A–E. Each tint repeats its accent colour's
        // RGB with a low alpha byte, which is the first pair in the #AARRGGBB form.
        Color accentColor = Color.Parse("#888888");
        Color bgTint = Color.Parse("#1A888888");

        // Upper-casing matches the generators, so "d" gets the same orange as "D".
        switch (debtClass.ToUpper())
        {
            case "A":
            case "B":
                accentColor = Color.Parse("#2ECC71");
                bgTint = Color.Parse("#222ECC71");
                break;
            case "C":
                accentColor = Color.Parse("#F1C40F");
                bgTint = Color.Parse("#22F1C40F");
                break;
            case "D":
                accentColor = Color.Parse("#E67E22");
                bgTint = Color.Parse("#22E67E22");
                break;
            case "E":
                accentColor = Color.Parse("#E74C3C");
                bgTint = Color.Parse("#22E74C3C");
                break;
        }

        NewsDate.Text = data.DashboardSummary.AnalysisDateDesc;

        // A missing rating shows as "CLASS A", consistent with the null default used above.
        DebtRankText.Text = "CLASS " + debtClass.ToUpper();
        DebtRankText.Foreground = new SolidColorBrush(accentColor);
        RankingContainer.Background = new SolidColorBrush(bgTint);
        RankingContainer.BorderBrush = Brushes.Black;
    }
}
