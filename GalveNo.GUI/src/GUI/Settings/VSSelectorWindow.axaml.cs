/*
 * Dialog wrapping a project selector control. Init passes the solution path, the browse start
 * folder and the excludes on to the control. OK copies the chosen includes, excludes and IDE files
 * into the public lists and closes with DialogResult true, while Cancel closes with false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Platform.Storage;

namespace GalveNo.GUI.Settings
{
    public partial class VSSelectorWindow : Window
    {
        public List<string> Includes = new List<string>();
        public List<string> Excludes = new List<string>();
        public List<string> IDEFiles = new List<string>();
        /// <summary>
        /// Starts false, so only the OK button sets it to true before the window closes.
        /// </summary>
        public bool DialogResult = false;

        public VSSelectorWindow()
        {
            InitializeComponent();

            OkButton.Click += OkButton_Click;
            CancelButton.Click += (_, _) => CloseDialog(false);

        }

        public void Init(string solutionPath, string defaultBrowserPath, List<string> excludes)
        {
            vsSelector.Init(defaultBrowserPath, solutionPath, excludes, true);
        }

        private void OkButton_Click(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
        {

            // The lists are cleared first so picks from an earlier OK do not stay in them; because
            // they are passed by ref, the control may also replace the list objects, so callers
            // should read these fields after closing.
            Includes.Clear();
            this.Excludes.Clear();
            this.IDEFiles.Clear();

            vsSelector.GetChosenProjects(ref Includes, ref this.Excludes, ref this.IDEFiles);


            CloseDialog(true);
        }

        private void CloseDialog(bool result)
        {
            // The result is stored before Close, so code that reacts to the window closing already
            // sees the final value.
            DialogResult = result;
            this.Close();
            Console.WriteLine($"Dialog closed with result = {result}");
        }

    }
}
