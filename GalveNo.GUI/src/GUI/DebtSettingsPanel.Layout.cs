using Avalonia.Controls;

namespace GalveNo.GUI;

/// <summary>
/// Joins the two pieces of the panel: the layout that DebtSettings.axaml.cs builds in code, and
/// the named controls that DebtSettingsPanel.axaml.cs uses.
/// </summary>
public partial class DebtSettingsPanel
{
    private Button CancelChanges, SaveChanges;
    private Image FactorInfo, DefaultValueInfo, SqaleInfo, WorkHourInfo, WorkDayInfo;
    private TextBox DebtFactor, DefaultDebt, DebtRatio, RatingA, RatingB, RatingC, RatingD, RatingE, WorkHour, WorkDay, AverageCost;
    private TextBlock FactorError, DefaultDebtError, DebtRatioError, RatingAError, RatingBError, RatingCError, RatingDError, WorkHourError, WorkDayError, AverageCostError, Currency;
    private ComboBox DebtKind, CurrencyList;

    private void InitializeComponent()
    {
        BuildLayout();
        CancelChanges = this.Get<Button>(nameof(CancelChanges));
        SaveChanges = this.Get<Button>(nameof(SaveChanges));
        FactorInfo = this.Get<Image>(nameof(FactorInfo));
        DefaultValueInfo = this.Get<Image>(nameof(DefaultValueInfo));
        SqaleInfo = this.Get<Image>(nameof(SqaleInfo));
        WorkHourInfo = this.Get<Image>(nameof(WorkHourInfo));
        WorkDayInfo = this.Get<Image>(nameof(WorkDayInfo));
        DebtFactor = this.Get<TextBox>(nameof(DebtFactor));
        DefaultDebt = this.Get<TextBox>(nameof(DefaultDebt));
        DebtRatio = this.Get<TextBox>(nameof(DebtRatio));
        RatingA = this.Get<TextBox>(nameof(RatingA));
        RatingB = this.Get<TextBox>(nameof(RatingB));
        RatingC = this.Get<TextBox>(nameof(RatingC));
        RatingD = this.Get<TextBox>(nameof(RatingD));
        RatingE = this.Get<TextBox>(nameof(RatingE));
        WorkHour = this.Get<TextBox>(nameof(WorkHour));
        WorkDay = this.Get<TextBox>(nameof(WorkDay));
        AverageCost = this.Get<TextBox>(nameof(AverageCost));
        FactorError = this.Get<TextBlock>(nameof(FactorError));
        DefaultDebtError = this.Get<TextBlock>(nameof(DefaultDebtError));
        DebtRatioError = this.Get<TextBlock>(nameof(DebtRatioError));
        RatingAError = this.Get<TextBlock>(nameof(RatingAError));
        RatingBError = this.Get<TextBlock>(nameof(RatingBError));
        RatingCError = this.Get<TextBlock>(nameof(RatingCError));
        RatingDError = this.Get<TextBlock>(nameof(RatingDError));
        WorkHourError = this.Get<TextBlock>(nameof(WorkHourError));
        WorkDayError = this.Get<TextBlock>(nameof(WorkDayError));
        AverageCostError = this.Get<TextBlock>(nameof(AverageCostError));
        Currency = this.Get<TextBlock>(nameof(Currency));
        DebtKind = this.Get<ComboBox>(nameof(DebtKind));
        CurrencyList = this.Get<ComboBox>(nameof(CurrencyList));
    }
}
