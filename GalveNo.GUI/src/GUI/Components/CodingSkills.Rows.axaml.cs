using System;
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using System.Diagnostics;
using GalveNo.GUI.Helpers;

namespace GalveNo.GUI.Components
{
    public partial class CodingSkills : UserControl
    {
#if false // declared in CodingSkills.axaml.cs
        MainView m_MainWindow;
#endif

#if false // a second CodingSkills(MainView); it reads MainView.CodeModel, DataGrid1-5 and TotalNbViolated, which nothing declares
        /// <summary>
        /// Builds the tables once, when the control is created. Later changes to CheckCodeQuery
        /// show only in a newly created control.
        /// </summary>
        public CodingSkills(MainView mainWindow)
        {
            m_MainWindow = mainWindow;
            InitializeComponent();

            var results = m_MainWindow.CodeModel.CodeBase.Optional.CheckCodeQuery;
            // When CheckCodeQuery is null, no grid gets an ItemsSource and TotalNbViolated keeps
            // its markup text.
            if (results != null)
            {
                // Add throws if results yields the same key twice.
                Dictionary<string, int> compilerErrors = new Dictionary<string, int>();
                Dictionary<string, int> namingErrors = new Dictionary<string, int>();
                Dictionary<string, int> codingErrors = new Dictionary<string, int>();
                Dictionary<string, int> codebaseErrors = new Dictionary<string, int>();

                int nbViolated = 0;

                foreach (var result in results)
                {
                    // Only positive counts are counted or shown. Entries with zero are dropped
                    // here.
                    if (result.Value > 0)
                    {
                        nbViolated++;
                        // The checks run in this order, so a key containing several words goes to
                        // the first match: Compiler, then Naming, then Codebase. Any other key is
                        // a coding error. Contains is case-sensitive.
                        if (result.Key.Contains("Compiler"))
                        {
                            compilerErrors.Add(result.Key, result.Value);
                            continue;
                        }

                        if (result.Key.Contains("Naming"))
                        {                            
                            namingErrors.Add(result.Key, result.Value);
                            continue;
                        }

                        if (result.Key.Contains("Codebase"))
                        {
                            codebaseErrors.Add(result.Key, result.Value);
                            continue;
                        }
                        codingErrors.Add(result.Key, result.Value);
                    }
                }


                Dictionary<string, int> dico1 = new Dictionary<string, int>();
                Dictionary<string, int> dico2 = new Dictionary<string, int>();
                Dictionary<string, int> dico3 = new Dictionary<string, int>();
                Dictionary<string, int> dico4 = new Dictionary<string, int>();
                Dictionary<string, int> dico5 = new Dictionary<string, int>();

                // Splits violations between two grids. All naming entries go to dico1 with no cap.
                // The rest fill dico1 up to 5, then dico2 up to 5, then alternate one by one.
                // Example: 3 naming and 9 coding give dico1 3+2+1 = 6 and dico2 5+1 = 6.
                bool isSmallerListFound = false;
                foreach (var result in namingErrors)
                {
                    dico1.Add(result.Key, result.Value);
                    // If naming alone reaches 5, the first non-naming entry goes to dico2.
                    if (dico1.Count >= 5 && !isSmallerListFound)
                    {
                        isSmallerListFound = true;
                    }
                }
                foreach (var result in codingErrors)
                {
                    if (!isSmallerListFound)
                    {
                        dico1.Add(result.Key, result.Value);
                        if (dico1.Count >= 5)
                        {
                            isSmallerListFound = true;
                        }
                    }
                    else
                    {
                        dico2.Add(result.Key, result.Value);
                        if (dico2.Count >= 5)
                        {
                            // By now dico1 already holds 5, so flipping back makes later entries
                            // alternate between the grids.
                            isSmallerListFound = false;
                        }
                    }
                }
                // The flag carries over from the previous loop. Compiler and codebase entries
                // continue the same alternation instead of restarting it.
                foreach (var result in compilerErrors)
                {
                    if (!isSmallerListFound)
                    {
                        dico1.Add(result.Key, result.Value);

                        if (dico1.Count >= 5)
                        {
                            isSmallerListFound = true;
                        }
                    }
                    else
                    {
                        dico2.Add(result.Key, result.Value);
                        if (dico2.Count >= 5)
                        {
                            isSmallerListFound = false;
                        }
                    }
                }
                foreach (var result in codebaseErrors)
                {
                    if (!isSmallerListFound)
                    {
                        dico1.Add(result.Key, result.Value);
                        if (dico1.Count >= 5)
                        {
                            isSmallerListFound = true;
                        }
                    }
                    else
                    {
                        dico2.Add(result.Key, result.Value);
                        if (dico2.Count >= 5)
                        {
                            isSmallerListFound = false;
                        }
                    }
                }

                DataGrid1.ItemsSource = BuildCodingSkillsRows(dico1);
                DataGrid2.ItemsSource = BuildCodingSkillsRows(dico2);
                DataGrid3.ItemsSource = BuildCodingSkillsRows(dico3);
                DataGrid4.ItemsSource = BuildCodingSkillsRows(dico4);
                DataGrid5.ItemsSource = BuildCodingSkillsRows(dico5);

                TotalNbViolated.Text = nbViolated.ToString();
            }
        }
#endif

        /// <summary>
        /// One row per entry, in the dictionary's enumeration order. A count of zero shows green
        /// and any other count amber. FontWeight and Foreground are left unset.
        /// </summary>
        private List<CodingSkillsRow> BuildCodingSkillsRows(Dictionary<string, int> dico)
        {
            List<CodingSkillsRow> list = new List<CodingSkillsRow>();
            foreach (var result in dico)
            {
                list.Add(new CodingSkillsRow()
                {
                    Nb = result.Value.ToString(),
                    Query = result.Key,
                    Color = result.Value == 0 ? "Green" : "#cca300"
                });
            }
            return list;
        }

        public class CodingSkillsRow
        {
            public string Nb { get; set; }
            public string Query { get; set; }
            public string Color { get; set; }
            public FontWeight FontWeight { get; set; }
            public IBrush Foreground { get; set; }
        }

        public class ChartData
        {
            public int Index { get; set; }
            public int Value { get; set; }
            public string Color { get; set; }
        }

        /// <summary>
        /// Opens the URL stored in the clicked control's Tag. UseShellExecute lets the OS pick the
        /// handler. With it false, the URL would be treated as an executable path and fail to
        /// start.
        /// </summary>
        private void OnUrlClicked(object? sender, PointerPressedEventArgs evt)
        {
            if (sender is not Control c) return;

            var url = c.Tag as string;
            // A missing or empty Tag returns without marking the event handled, so it keeps
            // bubbling.
            if (string.IsNullOrEmpty(url)) return;

            try
            {
                var psi = new ProcessStartInfo
                {
                    FileName = url,
                    UseShellExecute = true
                };
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                // Failures are only written to the console, and the click is still marked handled.
                Console.WriteLine($"Failed to open link '{url}': {ex.Message}");
            }

            evt.Handled = true;
        }
    }
}
