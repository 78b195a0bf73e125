/*
 * Fills the dashboard's summary panels from a DashboardData snapshot: code size and comment
 * metrics, complexity, issues and debt rating, quality gates, rules, and a row of baselines to
 * compare against. Most metrics are built by GetMetricWithDiff as a list of inlines (caption,
 * rounded value and unit, then an arrow image and a clickable delta from GetDiffInfo), which
 * replaces the target TextBlock's inlines. InitProjectSummary and InitIssuesData both store the
 * snapshot in m_DashboardData, and InitIssuesData then refreshes gates and rules from the same
 * snapshot. The baseline list arrives through a platform proxy callback. The path of the "current"
 * entry is kept so that a later click on another baseline can compare the two.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml;
using Avalonia.Controls.Documents;
using System.Collections.Generic;
using GalveNo.API.Dashboard;
using Avalonia.Media;
using GalveNo.CodeModel;
using System.Linq;
using GalveNo.Helpers;
using GalveNo.API.Localization;
using Avalonia.Media.Imaging;
using GalveNo.API.CodeModel;
using Avalonia.Layout;
using Avalonia.Input;
using Avalonia.Styling;

namespace GalveNo.GUI.Components;

public partial class Dashboard : UserControl
{
    /// <summary>
    /// Adds a label in column 0 and a value in column 1 of the given grid row; the caller's grid
    /// must already define that row and two columns.
    /// </summary>
    private void AddSummaryRow(Grid grid, int row, string label, string value, IBrush valueBrush)
    {
        var labelBlock = new TextBlock { Text = label, Foreground = Brushes.DarkGray, VerticalAlignment = VerticalAlignment.Center };
        Grid.SetRow(labelBlock, row);
        Grid.SetColumn(labelBlock, 0);
        grid.Children.Add(labelBlock);

        var valueBlock = new TextBlock { Text = value, Foreground = valueBrush, VerticalAlignment = VerticalAlignment.Center };
        Grid.SetRow(valueBlock, row);
        Grid.SetColumn(valueBlock, 1);
        grid.Children.Add(valueBlock);
    }
    
    /// <summary>
    /// Returns the inline sequence for one metric line. For example, caption "", value 12.5, old
    /// value 10, unit "d" and a comparing kind give an empty run, the formatted 12.5, "d", the
    /// arrow image, the formatted delta 2.5 and a trailing "d".
    /// </summary>
    public List<Inline> GetMetricWithDiff(string caption, double value,double oldvalue, DiffEvolutionKind diffEvolutionKind,string name,
        bool isBold = false, string unity = "")
    {
        List<Inline> list = new List<Inline>();

        // The caption run is always added, even when empty, so the list never starts with the
        // number's run.
        list.Add(new Run(caption));

        // The separating space is added only for a non-empty caption, so an empty caption puts the
        // number first with no leading gap.
        if (caption != "")
            list.Add(new Run(" "));

        // The value is rounded to two decimals before formatting, and isBold affects only this
        // number run, not the caption or unit.
        if (isBold)
            list.Add(new Run(StringHelper.GetFormattedNumber(Math.Round(value, 2))) { FontWeight = FontWeight.Bold});
        else
            list.Add(new Run(StringHelper.GetFormattedNumber(Math.Round(value, 2))));
        // "d" and "%" are attached directly to the number. Any other unit is padded with spaces
        // and gets the localized plural suffix only when the value is above 1, so 1 or 0.5 stay
        // singular.
        if (unity == "d")
            list.Add(new Run("d"));
        else if (unity == "%")
            list.Add(new Run("%"));
        else if (unity != "")
            list.Add(
                new Run(" " + unity + (value > 1 ? Localization.Plural("s") : "") + " "));

        // With NoDiff the line ends after the unit. Otherwise the delta is requested with nodiff
        // set, so an unchanged value shows the localized "NoDiff" label instead of nothing.
        if (diffEvolutionKind != DiffEvolutionKind.NoDiff)
        {
            list.AddRange(GetDiffInfo(value, oldvalue,diffEvolutionKind,name, 14, true));
            // For day values the unit is repeated after the delta number, and only when old and
            // new values differ.
            if (unity == "d")
            {
                if (oldvalue != value)
                    list.Add(new Run("d"));
            }
        }
        
        return list;
    }
    
    /// <summary>
    /// Builds the change marker for one metric: an arrow bitmap whose choice depends on the kind
    /// and on whether the value rose or fell, plus either the rounded delta or an optional "no
    /// change" label.
    /// </summary>
    public List<Inline> GetDiffInfo(double value, double oldvalue, DiffEvolutionKind diffEvolutionKind,string name, int fontSize = 14, bool nodiff = false)
    {
        List<Inline> diffInfo = new List<Inline>();

        Bitmap bitmapkind = BitmapManager.NODIFF;
        SolidColorBrush brushdiff = new SolidColorBrush(Colors.Gray);    
        
        // NormalDiff only shows direction. PassNotBetterDiff treats a rise as good (OkUp) and a
        // fall as bad (KODown), and FailWorseDiff is the reverse. For example, 5 against 3 gives
        // KOUp and 3 against 5 gives OKDown. Equal values or NoDiff keep the NODIFF bitmap.
        if (diffEvolutionKind == DiffEvolutionKind.NormalDiff && value > oldvalue)
            bitmapkind = BitmapManager.NormalUp;
        if (diffEvolutionKind == DiffEvolutionKind.NormalDiff && value < oldvalue)
            bitmapkind = BitmapManager.NormalDown;  
        if (diffEvolutionKind == DiffEvolutionKind.PassNotBetterDiff && value > oldvalue)
        {
            brushdiff = ColorsManager.PassTag;
            bitmapkind = BitmapManager.OkUp;
        }
        if (diffEvolutionKind == DiffEvolutionKind.PassNotBetterDiff && value < oldvalue)
        {
            brushdiff = ColorsManager.FailTag;
            bitmapkind = BitmapManager.KODown;
        }
        if (diffEvolutionKind == DiffEvolutionKind.FailWorseDiff && value > oldvalue)
        {
            brushdiff = ColorsManager.FailTag;
            bitmapkind = BitmapManager.KOUp;
        }
        if (diffEvolutionKind == DiffEvolutionKind.FailWorseDiff && value < oldvalue)
        {
            bitmapkind = BitmapManager.OKDown;
            brushdiff = ColorsManager.PassTag;
        }  
        // The image is always the first inline returned, so every compared metric shows an icon
        // even when nothing changed.
        Image image = (new Image
        {
            Margin = new Thickness(3,0,0,0),
            Source = bitmapkind,
            Width = 16, Height = 16,
            VerticalAlignment = VerticalAlignment.Center,
        });
        
        var uielement = new InlineUIContainer
        {
            Child = image
        };
        diffInfo.Add(uielement);
        // The delta appears only if the difference survives two-decimal rounding: 10.001 against
        // 10 rounds to 0 and falls through to the else branch. A drop such as 3 against 5 is
        // formatted from -2, and no "+" is added for rises.
        if (value != oldvalue && Math.Round(value-oldvalue,2) != 0)
        {
           
            var innerTextBlock = new TextBlock
            {
                Text = StringHelper.GetFormattedNumber(Math.Round(value-oldvalue,2)),
                FontSize = fontSize,
                Cursor = new Cursor(StandardCursorType.Hand),
                Name = name,
                VerticalAlignment = VerticalAlignment.Center
            };

           // The caller's name becomes the TextBlock's Name, so the shared Metric_PointerPressed
           // handler gets a sender that carries it.
           innerTextBlock.PointerPressed += Metric_PointerPressed;
          
           diffInfo.Add(new InlineUIContainer()
           {
               Child =  innerTextBlock
           });     
        }
        else
        {
            // When nodiff is false nothing follows the icon for an unchanged value. When it is
            // true, a gray localized label aligned to the text bottom is appended.
            if(nodiff)
                diffInfo.Add(new Run(" "+Localization.Loc("NoDiff")) { FontSize = fontSize, Foreground = Brushes.Gray, BaselineAlignment = BaselineAlignment.TextBottom});
        }
        
        return diffInfo;
    }
    
    /// <summary>
    /// Renders the project summary block and starts loading baselines. Deltas are shown only when
    /// the summary says it is comparing; otherwise every metric uses NoDiff.
    /// </summary>
    public void InitProjectSummary(DashboardData dashboardData)
    {
        m_DashboardData = dashboardData;
        
        DashboardSummary summary = m_DashboardData.DashboardSummary;
        PopulateProjectDescription(dashboardData);
        
        DiffEvolutionKind diffKind = DiffEvolutionKind.NormalDiff;
        if (!dashboardData.DashboardSummary.IsComparing)
            diffKind = DiffEvolutionKind.NoDiff;
       
        
       // Each block is cleared before its inlines are added, so repeated calls replace rather than
       // append.
       LOC.Inlines.Clear();
       LOC.Inlines.AddRange(GetMetricWithDiff("",summary.Loc, summary.OldLoc,diffKind,"LOCDiff", true,""));

       Effort.Inlines.Clear();
       Effort.Inlines.AddRange(GetMetricWithDiff(Localization.Loc("Estimated Dev Effort"),summary.Effort, summary.OldEffort,diffKind,"EffortDiff", false,"d"));

       Types.Inlines.Clear();
       Types.Inlines.AddRange(GetMetricWithDiff("",summary.NbTypes, summary.OldNbTypes,diffKind,"TypesDiff",true,""));

       Projects.Inlines.Clear();
       Projects.Inlines.AddRange(GetMetricWithDiff("",summary.NbProjects, summary.OldNbProjects,diffKind,"ProjectsDiff", false,Localization.Loc("ProjectSensitive")));

       Namespaces.Inlines.Clear();
       // For C projects the namespace row counts files instead. It swaps its icon and uses
       // DiffHelper's overload, which takes no name argument.
       if (CCApplication.GetInstance().IsCProject)
       {
           NamespaceImg.Source = BitmapManager.File;
           Namespaces.Inlines.AddRange(DiffHelper.GetMetricWithDiff("",summary.NbNamespaces, summary.OldNbNamespaces,diffKind, false,Localization.Loc("FileSensitive")));
       }
       else
           Namespaces.Inlines.AddRange(GetMetricWithDiff("",summary.NbNamespaces, summary.OldNbNamespaces,diffKind,"NamespacesDiff", false,Localization.Loc("NamespaceSensitive")));
       
       Methods.Inlines.Clear();
       Methods.Inlines.AddRange(GetMetricWithDiff("",summary.NbMethods, summary.OldNbMethods,diffKind,"MethodsDiff", false,Localization.Loc("MethodSensitive")));

       Fields.Inlines.Clear();
       Fields.Inlines.AddRange(GetMetricWithDiff("" ,summary.NbFields, summary.OldNbFields,diffKind,"FieldsDiff", false,Localization.Loc("FieldSensitive")));

       ThirdPartyElements.Inlines.Clear();
       ThirdPartyElements.Inlines.AddRange(GetMetricWithDiff("",summary.NbThirdParty, summary.OldNbThirdParty,diffKind,"ThirdPartyDiff", false,Localization.Loc("Third-Party Element")));

      
       CommentPercent.Inlines.Clear();
       CommentPercent.Inlines.AddRange(GetMetricWithDiff("",summary.CommentPercent, summary.OldCommentPercent,diffKind,"CommentPercent",true,"%"));
       
       Comment.Inlines.Clear();
       Comment.Inlines.AddRange(GetMetricWithDiff("",summary.Comments, summary.OldComments,diffKind,"Comment",false,Localization.Loc("Lines of Comment"))); 

       MaxComplexity.Inlines.Clear();
       // The MaxComplexity and AverageComplexity blocks get a localized prefix before their
       // values.
       MaxComplexity.Inlines.Add(new Run(Localization.Loc("Max:") +" "));

       // From here on, complexity uses FailWorseDiff, so a rise is marked as worse. When not
       // comparing, diffKind stays NoDiff.
       if (summary.IsComparing)
           diffKind = DiffEvolutionKind.FailWorseDiff;
       
       
       MaxComplexity.Inlines.AddRange(DiffHelper.GetMetricWithDiff("",summary.MaxCC, summary.OldMaxCC, diffKind, false, ""));

       AverageComplexity.Inlines.Clear();
       AverageComplexity.Inlines.Add(new Run(Localization.Loc("Average:") +" "));
       AverageComplexity.Inlines.AddRange(DiffHelper.GetMetricWithDiff("",summary.AvgCC, summary.OldAvgCC, diffKind, false, ""));
       
       UpdateCoverageChart();
       
       
       
       // The baseline list is requested on every call, and the callback rebuilds the baseline
       // panel from scratch.
       CCApplication.GetInstance().PlatformProxy.GetItemsToCompareWith((baselines) =>
       {
           AddBaselines(baselines);
       });
       
    }

    /// <summary>
    /// Rebuilds the baseline links. The link color depends only on whether the application's
    /// requested theme variant is dark.
    /// </summary>
    private void AddBaselines(List<BaselineInfo> baselines)
    {
        BaselinePanel.Children.Clear();

        SolidColorBrush brushLink = new SolidColorBrush();
        brushLink.Color =
            Application.Current?.RequestedThemeVariant == ThemeVariant.Dark ? Color.Parse("#39ADDF") : Color.Parse("#324AF6");

        foreach (BaselineInfo baseline in baselines)
        {
            // The entry captioned "current" is not shown; its path is stored for Baseline_Click.
            // If no such entry arrives, the previous path stays in place.
            if (baseline.Caption == "current")
            {
                m_CurrentBaselinePath = baseline.FullPath;
            }
            else
            {
                TextBlock blockValue = new TextBlock
                {
                    Text = baseline.Caption,
                    Cursor = new Cursor(StandardCursorType.Hand),
                    Margin = new Thickness(5, 0, 0, 0),
                    Tag = baseline
                };
                // Entries with an empty FullPath keep the default foreground and get no click
                // handler, though they still show the hand cursor. Tag holds the BaselineInfo for
                // the handler.
                if (baseline.FullPath != "")
                {
                    blockValue.Foreground = brushLink;
                    blockValue.PointerPressed += Baseline_Click;
                }

                BaselinePanel.Children.Add(blockValue);
            }
     
        }
        // The "define" link is always appended after the baselines and opens the analysis
        // settings.
        TextBlock defineBlock = new TextBlock{Text=Localization.Loc("define"),Foreground = brushLink, Cursor = new Cursor(StandardCursorType.Hand), Margin = new Thickness(5,0,0,0)};
        defineBlock.PointerPressed += Define_PointerPressed;
        BaselinePanel.Children.Add(defineBlock);
    }

    /// <summary>
    /// These pointer handlers only delegate navigation to the parent window.
    /// </summary>
    private void Define_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        m_ParentWindow.GotoAnalysisSettings();
    }

    private void CodeInsight_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        m_ParentWindow.GotoCodeInsight(-1);
    }

    private void QAInsight_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        m_ParentWindow.GotoQAInsight();
    }

    private void QG_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        m_ParentWindow.GotoQualityGates();
    }

    /// <summary>
    /// Compares the loaded project at the stored current baseline path with the clicked baseline's
    /// path. Senders without a BaselineInfo tag are ignored.
    /// </summary>
    private void Baseline_Click(object? sender, PointerPressedEventArgs e)
    {
        if (sender is TextBlock textBlock && textBlock.Tag is BaselineInfo baselineInfo)
        {
            CCApplication.GetInstance().PlatformProxy.CompareAnalyses(m_ParentWindow.m_LoadedProject,m_CurrentBaselinePath, m_ParentWindow.m_LoadedProject,baselineInfo.FullPath);
        }
    }
    
    
    /// <summary>
    /// Renders the debt rating, debt and issue counts, and per-severity added and fixed counts when
    /// comparing. It then refreshes gates and rules, so callers need not call those methods
    /// separately.
    /// </summary>
    public void InitIssuesData(DashboardData dashboardData)
    {
        m_DashboardData = dashboardData;

        DashboardIssues issues = m_DashboardData.DashboardIssues;
        string rating = issues.DebtRating;
        string costToReachRating = issues.CostToReachBetterRating;
        
        Rating.Inlines.Clear();
        Rating.Inlines.Add(new Run(Localization.Loc("Rating")+ " "));
        
        // The rating badge's colors come from ColorsManager based on the rating string itself.
        Rating.Inlines.Add(new Run(" "+rating+" ")
        {
            FontSize = 20,
            Background = ColorsManager.DebtBackColor(rating),
            Foreground = ColorsManager.DebtForeColor(rating),
            FontWeight = FontWeight.SemiBold
        });
        // Rating "A" stops after the badge. Any other rating adds the cost to reach the next
        // rating and a smaller badge (17 against 20) for that better rating.
        if (rating != "A")
        {
            Rating.Inlines.Add(new Run(" "+costToReachRating+"  "+Localization.Loc("CostToReach")+ " "));
 
            string ratingbetter = issues.DebtBetterRating;
            Rating.Inlines.Add(new Run(" "+ratingbetter+" ")
            {
                FontSize = 17,
                Background = ColorsManager.DebtBackColor(ratingbetter),
                Foreground = ColorsManager.DebtForeColor(ratingbetter),
                FontWeight = FontWeight.SemiBold
            });
        }
        
        string debt = issues.Debt;

        // Totals are shown without a sign. Signs appear only on the added and fixed fields below.
        AllIssues.Text = StringHelper.GetFormattedNumber(dashboardData.DashboardIssues.Allissues);
        CriticalIssues.Text = StringHelper.GetFormattedNumber(dashboardData.DashboardIssues.Criticalissues);
        HighIssues.Text = StringHelper.GetFormattedNumber(dashboardData.DashboardIssues.Highissues);
        MediumIssues.Text = StringHelper.GetFormattedNumber(dashboardData.DashboardIssues.Mediumissues);
        LowIssues.Text = StringHelper.GetFormattedNumber(dashboardData.DashboardIssues.Lowissues);
        
        // Like the other blocks, Debt is cleared before these inlines are added.
        Debt.Inlines.Clear();
        Debt.Inlines.Add(new Run(Localization.Loc("Debt")+ " "));
        Debt.Inlines.Add(new Run(debt));
        
        // Added and fixed fields are emptied first, then written only when comparing and only
        // when non-zero.
        AddedAllIssues.Text = FixedAllIssues.Text = AddedCriticalIssues.Text = FixedCriticalIssues.Text = "";
        AddedHighIssues.Text = FixedHighIssues.Text = AddedMediumIssues.Text = FixedMediumIssues.Text = "";
        AddedLowIssues.Text = FixedLowIssues.Text = "";
        if (dashboardData.DashboardSummary.IsComparing)
        {
            string debtDiff = issues.DebtDiff;
            
            Debt.Inlines.Add(new Run(" "));
            // Debt uses DiffHelper's string-based overload with FailWorseDiff, so growing debt is
            // marked as worse, and nodiff shows a label when the debt is unchanged.
            Debt.Inlines.AddRange(DiffHelper.GetDiffInfo(debtDiff,DiffEvolutionKind.FailWorseDiff, 14, true));
            
            // Added counts get "+" and fixed counts get "-". A zero leaves the field blank from
            // the reset above.
            if (dashboardData.DashboardIssues.Addedallissues != 0)
                AddedAllIssues.Text = "+"+StringHelper.GetFormattedNumber(dashboardData.DashboardIssues.Addedallissues);
            if (dashboardData.DashboardIssues.Fixedallissues != 0)
                FixedAllIssues.Text = "-"+StringHelper.GetFormattedNumber(dashboardData.DashboardIssues.Fixedallissues);
            if (dashboardData.DashboardIssues.Addedcriticalissues != 0)
                AddedCriticalIssues.Text = "+"+StringHelper.GetFormattedNumber(dashboardData.DashboardIssues.Addedcriticalissues);
            if (dashboardData.DashboardIssues.Fixedcriticalissues != 0)
                FixedCriticalIssues.Text = "-"+StringHelper.GetFormattedNumber(dashboardData.DashboardIssues.Fixedcriticalissues);
            if (dashboardData.DashboardIssues.Addedhighissues != 0)
                AddedHighIssues.Text = "+"+StringHelper.GetFormattedNumber(dashboardData.DashboardIssues.Addedhighissues);
            if (dashboardData.DashboardIssues.Fixedhighissues != 0)
                FixedHighIssues.Text = "-"+StringHelper.GetFormattedNumber(dashboardData.DashboardIssues.Fixedhighissues);
            if (dashboardData.DashboardIssues.Addedmediumissues != 0)
                AddedMediumIssues.Text = "+"+StringHelper.GetFormattedNumber(dashboardData.DashboardIssues.Addedmediumissues);
            if (dashboardData.DashboardIssues.Fixedmediumissues != 0)
                FixedMediumIssues.Text = "-"+StringHelper.GetFormattedNumber(dashboardData.DashboardIssues.Fixedmediumissues);
            if (dashboardData.DashboardIssues.Addedlowissues != 0)
                AddedLowIssues.Text = "+"+StringHelper.GetFormattedNumber(dashboardData.DashboardIssues.Addedlowissues);
            if (dashboardData.DashboardIssues.Fixedlowissues != 0)
                FixedLowIssues.Text = "-"+StringHelper.GetFormattedNumber(dashboardData.DashboardIssues.Fixedlowissues);
        }
        
        InitQGData(dashboardData);
        InitRulesData(dashboardData);
    }
    
    /// <summary>
    /// Shows counts of failing, warning and passing gates with added and fixed deltas. Unlike the
    /// issue deltas, these are not gated on IsComparing; they are written whenever non-zero.
    /// </summary>
    public void InitQGData(DashboardData dashboardData)
    {
        // All delta fields are blanked first so that values from a previous snapshot do not
        // survive when the new ones are zero.
        QGFailAdded.Text = QGFailFixed.Text = QGWarnAdded.Text = QGWarnFixed.Text = QGPassAdded.Text = QGPassFixed.Text = "";
        // Count() is called on each gate collection to get the totals.
        QGFail.Text = StringHelper.GetFormattedNumber(dashboardData.DashboardGates.FailGates.Count());
        if (dashboardData.DashboardGates.AddedfailGates != 0)
            QGFailAdded.Text ="+"+ StringHelper.GetFormattedNumber(dashboardData.DashboardGates.AddedfailGates);
        if (dashboardData.DashboardGates.FixedfailGates != 0)
            QGFailFixed.Text ="-"+ StringHelper.GetFormattedNumber(dashboardData.DashboardGates.FixedfailGates);
        
        QGWarn.Text =  StringHelper.GetFormattedNumber(dashboardData.DashboardGates.WarnGates.Count());
        if (dashboardData.DashboardGates.AddedwarnGates != 0)
            QGWarnAdded.Text ="+"+  StringHelper.GetFormattedNumber(dashboardData.DashboardGates.AddedwarnGates);
        if (dashboardData.DashboardGates.FixedwarnGates != 0)
            QGWarnFixed.Text ="-"+  StringHelper.GetFormattedNumber(dashboardData.DashboardGates.FixedwarnGates);

        QGPass.Text = StringHelper.GetFormattedNumber(dashboardData.DashboardGates.PassGates.Count());
        if (dashboardData.DashboardGates.AddedpassGates != 0)
            QGPassAdded.Text ="+"+  StringHelper.GetFormattedNumber(dashboardData.DashboardGates.AddedpassGates);
        if (dashboardData.DashboardGates.FixedpassGates != 0)
            QGPassFixed.Text ="-"+ StringHelper.GetFormattedNumber(dashboardData.DashboardGates.FixedpassGates);
    }
    
    /// <summary>
    /// Shows critical and violated rule totals with added and fixed deltas, reset first as with the
    /// gates. OkRules has no delta fields.
    /// </summary>
    public void InitRulesData(DashboardData dashboardData)
    {
        AddedCriticalRules.Text = FixedCriticalRules.Text = AddedViolatedRules.Text = FixedViolatedRules.Text = "";
        CriticalRules.Text = StringHelper.GetFormattedNumber(dashboardData.DashboardRules.CriticalRules);
        if (dashboardData.DashboardRules.AddedcriticalRules != 0)
            AddedCriticalRules.Text ="+"+ StringHelper.GetFormattedNumber(dashboardData.DashboardRules.AddedcriticalRules);
        if (dashboardData.DashboardRules.FixedcriticalRules != 0)
            FixedCriticalRules.Text ="-"+ StringHelper.GetFormattedNumber(dashboardData.DashboardRules.FixedcriticalRules);

        // The violated-rules field displays the WarnRules count, and its deltas come from the warn
        // counters.
        ViolatedRules.Text = StringHelper.GetFormattedNumber(dashboardData.DashboardRules.WarnRules);
        if (dashboardData.DashboardRules.AddedwarnRules != 0)
            AddedViolatedRules.Text ="+"+ StringHelper.GetFormattedNumber(dashboardData.DashboardRules.AddedwarnRules);
        if (dashboardData.DashboardRules.FixedwarnRules != 0)
            FixedViolatedRules.Text ="-"+ StringHelper.GetFormattedNumber(dashboardData.DashboardRules.FixedwarnRules);

        OkRules.Text = StringHelper.GetFormattedNumber(dashboardData.DashboardRules.PassRules);
    }
}
