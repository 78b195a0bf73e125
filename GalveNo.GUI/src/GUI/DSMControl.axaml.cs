/*
 * Handles the show button by opening the matrix.html report under the output folder's report
 * subfolder in the system's default handler.
 */
using System.Diagnostics;
using System.IO;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace GalveNo.GUI
{
    public partial class DSMControl : UserControl
    {
        string m_matrixFolder;

        public DSMControl(string outputFolder)
        {
            InitializeComponent();
            ShowDSM.Click += ShowDSM_Click;
            m_matrixFolder = outputFolder;
        }
        
        private void ShowDSM_Click(object? sender, RoutedEventArgs e)
        {
            string path = m_matrixFolder + "/report/" + "matrix.html";
            // If the report has not been produced, the click does nothing and gives no message.
            if (File.Exists(path))
            {
                Process.Start(new ProcessStartInfo { FileName = path, UseShellExecute = true });
            }
        }
    }
}
