/*
 * A user control whose add-page button passes each click to the main view given at construction,
 * which creates the page.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.VisualTree;
using GalveNo.GUI;

namespace GalveNo.GUI.Components {
   public partial class CustomPages : UserControl {

      private MainView m_MainWindow;
      /// <summary>
      /// The view is stored without a null check, so a null argument fails only later, when the
      /// button is clicked.
      /// </summary>
      public CustomPages(MainView mainWindow) {
         InitializeComponent();
         m_MainWindow = mainWindow;

         AddPageButton.Click += AddPageButton_Click;
      }

      private void AddWorkbookButton_Click(object? sender, RoutedEventArgs e) {
      }

      private void AddPageButton_Click(object? sender, RoutedEventArgs e) {
         m_MainWindow.AddPage();
      }
   }
}
