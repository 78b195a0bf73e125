/*
 * Avalonia panel whose two buttons forward clicks to the MainView given at construction: one adds
 * a rules file directly, the other awaits adding a reference rules file.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace GalveNo.GUI
{
    public partial class RulesFilesPanel : UserControl
    {
        private MainView m_MainWindow;
        public RulesFilesPanel(MainView mainWindow)
        {
            InitializeComponent();
            m_MainWindow = mainWindow;
        }

        private void AddRulesFileButton_Click(object sender, RoutedEventArgs e)
        {
            m_MainWindow.AddRulesFile();
        }

        /// <summary>
        /// async void matches the event-handler signature while letting the click await the add
        /// without blocking the UI thread.
        /// </summary>
        private async void ReferenceRulesFileButton_Click(object sender, RoutedEventArgs e)
        {
            await m_MainWindow.AddReferenceRulesFileAsync();
        }
    }
}
