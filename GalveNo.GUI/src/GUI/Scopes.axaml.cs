/*
 * Avalonia user control whose add-scope button click is handled by calling AddScope on the
 * MainView given to its constructor.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace GalveNo.GUI
{
    public partial class Scopes : UserControl
    {
        MainView m_MainWindow;

        public Scopes(MainView mainWindow)
        {
            InitializeComponent();
            m_MainWindow = mainWindow;
        }

        private void AddScopeButton_Click(object sender, RoutedEventArgs e)
        {
            // This handler does no work of its own.
            m_MainWindow.AddScope();
        }
    }
}
