/*
 * Avalonia dialog window that closes itself when its Ok button is clicked.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace GalveNo.GUI
{
    public partial class QtProjectInfo : Window
    {
        public QtProjectInfo()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which loads the markup that creates the Ok button.
            Ok.Click += Ok_Click;
        }

        private void Ok_Click(object? sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
