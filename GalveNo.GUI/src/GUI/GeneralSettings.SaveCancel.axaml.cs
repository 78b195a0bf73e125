using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using IxlaVel;
using IxlaVel.Windows;
using GalveNo.API.Analysis;
using GalveNo.API.Localization;
using GalveNo.CodeModel;
using GalveNo.GUI.Settings;
using Window = Avalonia.Controls.Window;

namespace GalveNo.GUI
{
    public partial class GeneralSettings : UserControl, IXDependForm
    {
        /// <summary>
        /// Clears only the error labels; any red field backgrounds set by a failed save stay until
        /// the next successful save or edit. Unsaved edits are then offered for saving rather than
        /// discarded.
        /// </summary>
        private async void Cancel_Click(object sender, RoutedEventArgs e)
        {
            ProjectNameError.IsVisible = false;
            ParserTimeoutError.IsVisible = false;
            NbCoresError.IsVisible = false;
            CodeQueryTimeoutError.IsVisible = false;
            RowsPerPageError.IsVisible = false;
            MaxError.IsVisible = false;
            await ((IXDependForm)this).CheckDataSaved();
        }
        
#if false // alternative version of OnOk (GeneralSettings.RefreshOk.axaml.cs); it reads what nothing declares: Brushes.RedError, the settings' Save, ConfigSettings.IncrementRowsPerPage, IDataVersion, MainView's LoadOrReload, StartUp, DataVersion(s) and RefreshUIComparison
        private async void Save_Click(object sender, RoutedEventArgs e)
        {
            // The name is checked and saved before the change check, so a valid name is always
            // written to config even when nothing else changed.
            if (ProjectName.Text == "")
            {
                ProjectName.Background = Brushes.RedError;
                ProjectNameError.IsVisible = true;
                return;
            }
            else
            {
                ProjectName.Background = Brushes.White;
                ProjectNameError.IsVisible = false;
                m_MainView.ConfigSettings.AppName = ProjectName.Text;
                m_MainView.ConfigSettings.Save();
            }
            // Nothing further is written when no field differs from the stored settings.
            if (CheckIfChanged() == false)
            {
                return;
            }
            
            // Reloading happens before any parser setting below is validated or stored, so a later
            // parse failure still leaves the new project loaded.
            if (m_MainView.m_LoadedProject != ProjectFile.Text)
            {
                await m_MainView.LoadOrReload();
                m_MainView.StartUp = false;
            }
            
            if (int.TryParse(RowsPerPage.Text, out int value))
            {
                // Zero means the default page size of 100. The setting is adjusted by a delta,
                // e.g. stored 50 and entered 100 gives +50.
                if (value == 0) value = 100;
                m_MainView.ConfigSettings.IncrementRowsPerPage(value - m_MainView.ConfigSettings.ProjectParserSettings.RowsPerPage);
                await m_MainView.DataVersion.UpdateViewOnly();
            }
            else
            {
                RowsPerPage.Background = Brushes.RedError;
                RowsPerPageError.IsVisible = true;
                return;
            }
            // Parser limits, standard and plugins exist only for C++ projects; other languages
            // skip them without validation.
            if (CCApplication.GetInstance().Programminglanguage == Programminglanguage.Cpp)
            { 
                if (int.TryParse(ParserTimeOut.Text, out int timeOut))
                {
                    // Zero means the default timeout of 60.
                    if (timeOut == 0) timeOut = 60;
                }
                else
                {
                    ParserTimeOut.Background = Brushes.RedError;
                    ParserTimeoutError.IsVisible = true;
                    return;
                }
                if (int.TryParse(NbCores.Text, out int nbCores))
                {
                    // Out-of-range core counts fall back to one less than the machine's cores,
                    // e.g. 8 cores gives 7.
                    if (nbCores <= 0 || nbCores > Environment.ProcessorCount) nbCores = Environment.ProcessorCount - 1;
                }
                else
                {
                    NbCores.Background = Brushes.RedError;
                    NbCoresError.IsVisible = true;
                    return;
                }
                if (int.TryParse(MaxErrors.Text, out int maxErrors))
                {
                    // Zero or negative means the default limit of 1000.
                    if (maxErrors <= 0) maxErrors = 1000;
                }
                else
                {
                    MaxErrors.Background = Brushes.RedError;
                    MaxError.IsVisible = true;
                    return;
                }
                // The standard is saved here, before the plugin and parser values are assigned;
                // those reach disk only through the saves at the end.
                m_MainView.ConfigSettings.CppStandard.Standard = ((CppStandard.SelectedItem as ComboBoxItem).Content as string);
                m_MainView.ConfigSettings.CppStandard.Save();
                
                // Plugin flags are stored as the strings "true" and "false", matching the
                // comparison in CheckIfChanged.
                m_MainView.ConfigSettings.Plugins.Modernize = EnableClangTidy.IsChecked.Value ? "true" : "false";
                m_MainView.ConfigSettings.Plugins.Vera = EnableVera.IsChecked.Value ? "true" : "false";
                m_MainView.ConfigSettings.Plugins.CLangArgs = TidyArgs.Text;

                m_MainView.ConfigSettings.ProjectParserSettings.ParserTimeOut = timeOut.ToString();
                m_MainView.ConfigSettings.ProjectParserSettings.ParserNbCores = nbCores.ToString();
                m_MainView.ConfigSettings.ProjectParserSettings.ParserNbErrors = maxErrors.ToString();
                m_MainView.ConfigSettings.ProjectParserSettings.QmakeFilePath = QtPath.Text;
            }
            // The modified baselines are null unless the user changed them in this panel.
            if (m_ModifiedUIBaseline != null)
            {
                m_MainView.ConfigSettings.BaselineInUISetting = m_ModifiedUIBaseline;
                m_MainView.ConfigSettings.BaselineInUISetting.Save();
                m_MainView.RefreshUIComparison();
            }
            if (m_ModifiedBaseline != null)
            {
                m_MainView.ConfigSettings.BuildComparisonSetting = m_ModifiedBaseline;
                m_MainView.ConfigSettings.BuildComparisonSetting.Save();
                // Every loaded data version recomputes its comparison against the new baseline.
                foreach (IDataVersion version in m_MainView.DataVersions)
                {
                    version.DoBaselineComparison(m_MainView);
                }
            }
            m_MainView.ConfigSettings.ProjectParserSettings.Save();
            m_MainView.ConfigSettings.Save();
        }
#endif
        
        /// <summary>
        /// Reports whether any panel value differs from stored settings, and enables Save and
        /// Cancel as a side effect once the panel is initialized. It never disables them.
        /// </summary>
        private bool CheckIfChanged()
        {
            bool ret = false;
            if (ProjectFile.Text != m_MainView.m_LoadedProject)
            {
                ret = true;
            }
            // A null output directory is treated as unchanged.
            if (OutputDirectory.Text != null && OutputDirectory.Text != m_MainView.ConfigSettings.OutputDir.Path)
            {
                ret = true;
            }
            if (ProjectName.Text != m_MainView.ConfigSettings.AppName)
            {
                ret = true;
            }
            // The query timeout is compared from its tracked fields rather than a text box, and
            // Save_Click never writes it.
            if (m_ModifiedCodeQueryTimeout != m_InitialCodeQueryTimeOut) ret = true;
            if (RowsPerPage.Text != m_MainView.ConfigSettings.ProjectParserSettings.RowsPerPage.ToString())
            {
                ret = true;
            }
            if (CCApplication.GetInstance().Programminglanguage == Programminglanguage.Cpp)
            {
                if ((CppStandard.SelectedItem as ComboBoxItem).Content as string != m_MainView.ConfigSettings.CppStandard.Standard)
                {
                    ret = true;
                }

                if (TidyArgs.Text != m_MainView.ConfigSettings.Plugins.CLangArgs)
                {
                    ret = true;
                }

                if ((EnableClangTidy.IsChecked.Value ? "true" : "false") !=
                    m_MainView.ConfigSettings.Plugins.Modernize)
                {
                    ret = true;
                }

                if ((EnableVera.IsChecked.Value ? "true" : "false") != m_MainView.ConfigSettings.Plugins.Vera)
                {
                    ret = true;
                }
                if (QtPath.Text != m_MainView.ConfigSettings.ProjectParserSettings.QmakeFilePath)
                {
                    ret = true;
                }
                // Parser values are compared as raw text, so "08" against stored "8" counts as a
                // change.
                if (NbCores.Text != m_MainView.ConfigSettings.ProjectParserSettings.ParserNbCores)
                {
                    ret = true;
                }
                if (MaxErrors.Text != m_MainView.ConfigSettings.ProjectParserSettings.ParserNbErrors)
                {
                    ret = true;
                }            
                if (ParserTimeOut.Text != m_MainView.ConfigSettings.ProjectParserSettings.ParserTimeOut)
                {
                    ret = true;
                }
            }
            // Baselines are compared by their descriptions, so two settings with equal
            // descriptions count as unchanged.
            if (m_ModifiedUIBaseline != null &&
                GetBaselineSettingsDescription(m_ModifiedUIBaseline) !=
                GetBaselineSettingsDescription(m_MainView.ConfigSettings.BaselineInUISetting))
            {
                ret = true;
            }
            if (m_ModifiedBaseline != null &&
                GetBaselineSettingsDescription(m_ModifiedBaseline) !=
                GetBaselineSettingsDescription(m_MainView.ConfigSettings.BuildComparisonSetting))
            {
                ret = true;
            }
            if (ret && isIntialized)
            {
                SaveChanges.IsEnabled = true;
                CancelChanges.IsEnabled = true;
            }
            return ret;
        }

        async Task IXDependForm.CheckDataSaved()
        {
            if (CheckIfChanged())
            {
                // Only a positive answer saves; declining or closing the dialog leaves the edits
                // in the panel unsaved.
                MesageResult ret = await MessageBox.Show(m_MainView, Localization.Loc("Save"),
                    Localization.Loc("Do you want to save the modified gates."),
                    MessageKind.Alert);
                if (ret.DialogResult == true)
                {
                    // OnOk is async void, so this returns before the save finishes and its
                    // exceptions are not observed here.
                    OnOk(null, null);
                    return;
                }
            }
        }
    }
}
