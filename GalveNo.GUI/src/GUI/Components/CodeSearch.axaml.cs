/*
 * Code-search panel where the user picks a level and a metric and types search text. Each filter
 * combo and the text box are wired in the constructor to UpdateQuery, which rebuilds the generated
 * query. The metric list is rebuilt from metricsByLevel whenever the level changes. Init must be
 * called with the MainView before the edit link is used, because that handler forwards the
 * read-only query text through m_mainView. Double-clicks in the results grid are re-raised through
 * NodeDoubleClicked so outer views can react to a chosen node.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using AvaloniaEdit.Highlighting.Xshd;
using GalveNo.API;
using GalveNo.API.Analysis;
using GalveNo.API.CodeModel;
using GalveNo.API.Localization;
using GalveNo.CodeModel;
using AvaloniaColor = Avalonia.Media.Color;

namespace GalveNo.GUI.Components
{
    public partial class CodeSearch : UserControl
    {
        public event EventHandler<NodeBaseProxy> NodeDoubleClicked;

        /// <summary>
        /// Lists the metrics offered for each level, in display order. Keys must match the Tag
        /// strings of LevelCombo items, and TryGetValue compares them case-sensitively. Positions
        /// matter: SelectMethodsComplexity picks index 2 of the "Method" list, and a fallback
        /// selects index 0, which is "Name" for every level.
        /// </summary>
        Dictionary<string, List<string>> metricsByLevel = new()
    {
        { "All", new List<string> { "Name", "Change" } },
        { "Project", new List<string> { "Name","Coupling", "Size", "Coverage", "Change" } },
        { "Namespace", new List<string> { "Name", "Coupling", "Size", "Coverage", "Change" } },
        { "Type", new List<string> { "Name", "Size", "Complexity", "Coupling","Popularity", "Visibility", "Mutability", "Coverage", "Change" } },
        { "Method", new List<string> { "Name", "Size",  "Complexity", "Coupling", "Visibility", "Popularity", "Purity", "Coverage", "Change" } },
        { "Field", new List<string> { "Name", "Coupling",  "Visibility", "Mutability","Change" } }
    };


        /// <summary>
        /// Stays null until Init runs, so EditCodeQuest_PointerPressed depends on Init having been
        /// called first.
        /// </summary>
        private MainView m_mainView;
        public CodeSearch()
        {
            InitializeComponent();
            SizeOperatorCombo.SelectionChanged += SizeOperatorCombo_Changed;
            TextToSearch.Text = "";
            TextToSearch.TextChanged += TextToSearch_TextChanged;
            MutabilityFieldCombo.SelectionChanged += MutabilityFieldCombo_SelectionChanged;
            MutabilityCombo.SelectionChanged += MutabilityCombo_SelectionChanged;
            CouplingOperatorCombo.SelectionChanged += CouplingOperatorCombo_SelectionChanged;
            PurityMethodCombo.SelectionChanged += PurityMethodCombo_SelectionChanged;
            PurityCombo.SelectionChanged += PurityCombo_SelectionChanged;
            VisibilityOperatorCombo.SelectionChanged += VisibilityOperatorCombo_SelectionChanged;
            EditCodeQuest.PointerPressed += EditCodeQuest_PointerPressed;
            ResultsGrid.NodeDoubleClicked += ResultsGrid_NodeDoubleClicked;
            // The query box shows the generated query only; edits go through the edit link
            // instead.
            QueryBox.SetReadOnly(true);
            // Fills MetricCombo for whatever level is initially selected, after the handlers above
            // are attached. It returns early if no level is selected yet.
            LevelChanged();

            // Change "Namespace" to "Package" in Java projects
            if (LevelCombo.Items[2] is ComboBoxItem levelCombo && CCApplication.GetInstance().Programminglanguage == Programminglanguage.Java)
                levelCombo.Content = Localization.Loc("Package");

        }

        private void ResultsGrid_NodeDoubleClicked(object? sender, NodeBaseProxy e)
        {
            NodeDoubleClicked?.Invoke(this, e);
        }

        public void Init(MainView mainView)
        {
            m_mainView = mainView;
            ResultsGrid.InitMainWindow(mainView);
        }

        private void EditCodeQuest_PointerPressed(object? sender, PointerPressedEventArgs? e)
        {
            m_mainView.ShowGeneratedQuery(QueryBox.Text);
        }

        public void ClearResults()
        {
        }

        /// <summary>
        /// Selects the first LevelCombo item whose Tag equals level, ignoring case. If no item
        /// matches, the selection is left unchanged. Passing false does not re-enable a combo that
        /// an earlier call disabled.
        /// </summary>
        public void SetLevel(string level, bool isThisLevelOnly = false)
        {
            if (LevelCombo.Items == null) return;
            foreach (var cb in LevelCombo.Items.OfType<ComboBoxItem>())
            {
                if (string.Equals(cb.Tag?.ToString(), level, StringComparison.OrdinalIgnoreCase))
                {
                    LevelCombo.SelectedItem = cb;
                    break;
                }
            }
            if (isThisLevelOnly)
                LevelCombo.IsEnabled = false;
        }

        /// <summary>
        /// Switches to the Method level; index 2 in that level's list is "Complexity" ("Name",
        /// "Size", "Complexity").
        /// </summary>
        public void SelectMethodsComplexity()
        {
            SetLevel("Method", false);
            MetricCombo.SelectedIndex = 2;
            UpdateQuery();
        }

        public void SetLightMode()
        {
            // Hides the generated-query area and the metric columns, leaving only the search
            // results.
            GneratedCodeArea.IsVisible = false;
            ResultsGrid.HideMetrics();
        }

        /// <summary>
        /// Setting Text also raises TextChanged, which calls UpdateQuery. The explicit call
        /// afterwards makes sure the query is refreshed even when the text did not change.
        /// </summary>
        public void PerformSearch(string text)
        {
            TextToSearch.Text = text;
            UpdateQuery();
        }

        private void VisibilityOperatorCombo_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            UpdateQuery();
        }

        private void PurityCombo_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            UpdateQuery();
        }

        private void PurityMethodCombo_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            UpdateQuery();
        }

        private void CouplingOperatorCombo_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            UpdateQuery();
        }

        private void MutabilityCombo_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            UpdateQuery();
        }


        private void MutabilityFieldCombo_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            UpdateQuery();
        }


        private void TextToSearch_TextChanged(object? sender, TextChangedEventArgs e)
        {
            UpdateQuery();
        }

        private string GetMetricLabel(string metric)
        {
            return Localization.Loc(metric);
        }

        /// <summary>
        /// Rebuilds the metric choices for the selected level and keeps the previously chosen
        /// metric when the new level offers it. For example, Type with "Coupling" moved to Method
        /// keeps "Coupling", while Type with "Complexity" moved to Field falls back to "Name".
        /// </summary>
        private void LevelChanged()
        {
            if (LevelCombo == null || LevelCombo.SelectedItem == null)
                return;

            var selectedLevel = (LevelCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;
            if (string.IsNullOrEmpty(selectedLevel))
                return;

            // Read before Clear, because clearing the items drops the current selection.
            string currentMetricTag = (MetricCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;

            MetricCombo.Items.Clear();

            // For a level tag with no entry, the metric combo stays empty, but the query is still
            // refreshed below.
            if (metricsByLevel.TryGetValue(selectedLevel, out var levelMetrics))
            {
                foreach (var metric in levelMetrics)
                {
                    // Tag keeps the untranslated metric key used for matching, while Content shows
                    // the localized label.
                    var comboItem = new ComboBoxItem
                    {
                        Tag = metric,
                        Content = GetMetricLabel(metric)
                    };
                    MetricCombo.Items.Add(comboItem);
                }

                if (!string.IsNullOrEmpty(currentMetricTag))
                {
                    var restoredItem = MetricCombo.Items
                        .OfType<ComboBoxItem>()
                        .FirstOrDefault(cb => cb.Tag?.ToString() == currentMetricTag);

                    if (restoredItem != null)
                    {
                        MetricCombo.SelectedItem = restoredItem;
                    }
                    else
                    {
                        MetricCombo.SelectedIndex = 0;
                    }
                }
                else
                {
                    MetricCombo.SelectedIndex = 0;
                }
            }

            // Runs even when the level has no metric list, so the query always reflects the new
            // level.
            UpdateQuery();
        }

        private void LevelCombo_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            LevelChanged();
        }

        private void SizeOperatorCombo_Changed(object? sender, SelectionChangedEventArgs e)
        {
            UpdateQuery();
        }
    }
}
