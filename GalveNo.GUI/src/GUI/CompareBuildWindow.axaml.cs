/*
 * Dialog for choosing two analyses to compare, one from each baseline selector, with both
 * selectors always set to the same language. Changing the language combobox re-initializes both
 * selectors. Java is used only when a Java platform proxy exists; otherwise the combobox falls
 * back to C++ and an alert is shown. Callers read the dialog result, then fetch both selections.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using GalveNo.API.Analysis;
using GalveNo.CodeModel;

namespace GalveNo.GUI;

public partial class CompareBuildWindow : Window
{
    public CompareBuildWindow()
    {
        InitializeComponent();
        LanguageCombobox.SelectionChanged += LanguageCombobox_SelectionChanged;
        BaselineOne.Init(Programminglanguage.CPP);
        BaselineTwo.Init(Programminglanguage.CPP);
    }
    private async void LanguageCombobox_SelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        if (LanguageCombobox.SelectedIndex == 0)
        {
            BaselineOne.Init(Programminglanguage.CPP);
            BaselineTwo.Init(Programminglanguage.CPP);
        }
        else
        {
            if (CCApplication.GetInstance().JavaPlatformProxy != null)
            {
                BaselineOne.Init(Programminglanguage.Java);
                BaselineTwo.Init(Programminglanguage.Java);
            }
            else
            {
                // Changing the index raises SelectionChanged again, so both baselines are reset to
                // C++ before the alert appears.
                LanguageCombobox.SelectedIndex = 0;
                await IxlaVel.Windows.MessageBox.Show(this, "Java Analysis", "JavaParserNotAvailable", IxlaVel.Windows.MessageKind.Alert);
                return;
            }
        }
    }

    /// <summary>
    /// The boolean becomes the dialog result, so a caller awaiting the dialog can tell confirm from
    /// cancel.
    /// </summary>
    private async void Ok_Click(object? sender, RoutedEventArgs e) => Close(true);
    private async void Cancel_Click(object? sender, RoutedEventArgs e) => Close(false);

    public void GetFirstAnalysis(ref string project, ref string analysis) => BaselineOne.GetSelectedAnalysis(ref project, ref analysis);
    public void GetSecondAnalysis(ref string project, ref string analysis) => BaselineTwo.GetSelectedAnalysis(ref project, ref analysis);

}
