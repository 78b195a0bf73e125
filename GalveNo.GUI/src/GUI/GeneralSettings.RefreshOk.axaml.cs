/*
 * Handles the Refresh and OK buttons of the general settings form. OK validates the form first and
 * stops at the first invalid text box. It then copies the pending edits held in the m_Modified
 * fields into the main view's configuration, skipping null ones, with parser, standard and plugin
 * options applied only in C++ mode. Finally it saves the project and disables Save and Cancel.
 */
using CommandLine;
using System.Collections.Generic;
using System.IO;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.Input;
using Avalonia.Platform.Storage;
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Animation.Easings;
using GalveNo.API;
using GalveNo.API.Analysis;
using GalveNo.CodeModel;
using GalveNo.GUI.Settings;

namespace GalveNo.GUI;

public partial class GeneralSettings : UserControl, IXDependForm
{
    /// <summary>
    /// Save and Cancel are disabled before RefreshData runs, the same state OnOk leaves them in
    /// after a save.
    /// </summary>
    protected async void OnRefresh(object sender, RoutedEventArgs e)
    {
        SaveChanges.IsEnabled = false;
        CancelChanges.IsEnabled = false;
        RefreshData();
    }

    protected async void OnOk(object sender, RoutedEventArgs e)
    {
        List<TextBox> invalidParams = ValidateForm();
        if (invalidParams.Count > 0)
        {
            // Only the first invalid box is scrolled into view, and nothing is written or saved,
            // so a partly valid form applies none of its edits.
            TextBox firstInvalidParam = invalidParams[0];
            ScrollToControl(firstInvalidParam);
            return;
        }

        // Each pending value is applied only when it is non-null and differs from the current one;
        // for example, m_ModifiedProjectName "Demo" against AppName "Demo" makes no assignment.
        if (m_ModifiedFilePath != null && m_ModifiedFilePath != m_MainView.m_LoadedProject)
        {
            m_MainView.m_LoadedProject = m_ModifiedFilePath;
        }

        if (m_ModifiedOutputFolder != null && m_ModifiedOutputFolder != m_MainView.ConfigSettings.OutputDir.Path)
        {
            m_MainView.ConfigSettings.OutputDir.Path = m_ModifiedOutputFolder;
        }

        if (m_ModifiedProjectName != null && m_ModifiedProjectName != m_MainView.ConfigSettings.AppName)
        {
            m_MainView.ConfigSettings.AppName = m_ModifiedProjectName;
        }

        // Baseline members are copied one by one into the existing setting object rather than
        // replacing it, and without comparing them to the current values.
        if (m_ModifiedUIBaseline != null)
        {
            m_MainView.ConfigSettings.BaselineInUISetting.BuildMode = m_ModifiedUIBaseline.BuildMode;
            m_MainView.ConfigSettings.BaselineInUISetting.ProjectMode = m_ModifiedUIBaseline.ProjectMode;
            m_MainView.ConfigSettings.BaselineInUISetting.ProjectFileToCompareWith = m_ModifiedUIBaseline.ProjectFileToCompareWith;
            m_MainView.ConfigSettings.BaselineInUISetting.BuildFileToCompareWith = m_ModifiedUIBaseline.BuildFileToCompareWith;
            m_MainView.ConfigSettings.BaselineInUISetting.NDaysAgo = m_ModifiedUIBaseline.NDaysAgo;
        }

        if (m_ModifiedBaseline != null)
        {
            m_MainView.ConfigSettings.BuildComparisonSetting.BuildMode = m_ModifiedBaseline.BuildMode;
            m_MainView.ConfigSettings.BuildComparisonSetting.ProjectMode = m_ModifiedBaseline.ProjectMode;
            m_MainView.ConfigSettings.BuildComparisonSetting.ProjectFileToCompareWith = m_ModifiedBaseline.ProjectFileToCompareWith;
            m_MainView.ConfigSettings.BuildComparisonSetting.BuildFileToCompareWith = m_ModifiedBaseline.BuildFileToCompareWith;
            m_MainView.ConfigSettings.BuildComparisonSetting.NDaysAgo = m_ModifiedBaseline.NDaysAgo;
        }

        // The query timeout goes through the platform proxy into the project, beside the rows per
        // page. It is saved only when the text parses as an integer; otherwise it is left unchanged.
        if (int.TryParse(CodeQueryTimeout.Text, out int timeout))
            CCApplication.GetInstance().PlatformProxy.SaveCodeQueryTimeout(m_MainView.ConfigSettings.ProjectParserSettings.CodeQueryTimeout = timeout);

        // Unlike the other pending values, RowsPerPage has no null test and is written whenever it
        // differs from the stored value.
        if (m_ModifiedRowsPerPage != m_MainView.ConfigSettings.ProjectParserSettings.RowsPerPage)
        {
            m_MainView.ConfigSettings.ProjectParserSettings.RowsPerPage = m_ModifiedRowsPerPage;
        }

        // For languages other than C++, any pending parser, standard or plugin values are left
        // unapplied.
        if (CCApplication.GetInstance().Programminglanguage == Programminglanguage.CPP)
        {
            if (m_ModifiedNbCores != null && m_ModifiedNbCores != m_MainView.ConfigSettings.ProjectParserSettings.ParserNbCores)
            {
                m_MainView.ConfigSettings.ProjectParserSettings.ParserNbCores = m_ModifiedNbCores;
            }

            if (m_ModifiedMaxErrors != null && m_ModifiedMaxErrors != m_MainView.ConfigSettings.ProjectParserSettings.ParserNbErrors)
            {
                m_MainView.ConfigSettings.ProjectParserSettings.ParserNbErrors = m_ModifiedMaxErrors;
            }

            if (m_ModifiedTimeout != null && m_ModifiedTimeout != m_MainView.ConfigSettings.ProjectParserSettings.ParserTimeOut)
            {
                m_MainView.ConfigSettings.ProjectParserSettings.ParserTimeOut = m_ModifiedTimeout;
            }

            if (m_ModifiedQtPath != null && m_ModifiedQtPath != m_MainView.ConfigSettings.ProjectParserSettings.QmakeFilePath)
            {
                m_MainView.ConfigSettings.ProjectParserSettings.QmakeFilePath = m_ModifiedQtPath;
            }

            if (m_ModifiedStandard != null && m_ModifiedStandard != m_MainView.ConfigSettings.CppStandard.Standard)
            {
                m_MainView.ConfigSettings.CppStandard.Standard = m_ModifiedStandard;
            }

            // Plugin switches are stored as the strings "true" or "false" and are rewritten on
            // every OK in C++ mode, even when unchanged.
            m_MainView.ConfigSettings.Plugins.Vera = EnableVera.IsChecked.Value ? "true" : "false";
            m_MainView.ConfigSettings.Plugins.Modernize = EnableClangTidy.IsChecked.Value ? "true" : "false";
            m_MainView.ConfigSettings.Plugins.CLangArgs = TidyArgs.Text;
        }

        // Saving comes after every assignment above, so the saved project holds the full set of
        // edits.
        m_MainView.SaveProject(true);

        SaveChanges.IsEnabled = false;
        CancelChanges.IsEnabled = false;
    }
}
