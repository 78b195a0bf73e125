/*
 * Drives the scope selector, one-time setup and collapsible sections of the quality insight
 * summary. PopulateScopeFlyout rebuilds the drop-down with a Solution entry, one item per scope
 * and a final item that opens the scope editor, and keeps m_Scope when that scope still exists.
 * Clicking a scope stores it in m_Scope and reloads insights. Init runs once, guarded by
 * m_isInitialized, then subscribes to scope changes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using LiveChartsCore.SkiaSharpView.Painting;
using GalveNo.API;
using GalveNo.API.Localization;
using GalveNo.Helpers;

namespace GalveNo.GUI.Components
{
    public partial class QualityInsightSummary : UserControl
    {
        private void PopulateScopeFlyout(List<string> _scopes)
        {
            var prevScope = m_Scope;
            // The caller's list is changed in place; Solution goes first so it becomes the
            // fallback selection below.
            _scopes.Insert(0, Localization.Loc("Solution"));

            // Clearing first makes repeated calls replace the menu instead of appending to it.
            var flyout = (MenuFlyout)ScopeDropDown.Flyout;
            flyout.Items.Clear();

            foreach (var scopeItem in _scopes)
            {
                var localScope = scopeItem;
                var menuItem1 = new MenuItem
                {
                    Header = new StackPanel
                    {
                        Orientation = Orientation.Horizontal,
                        Spacing = 6,
                        Children =
                        {
                            new Image { Source = BitmapManager.Scope, Width = 16, Height = 16 },
                            new TextBlock { Text = localScope }
                        }
                    },
                    Icon = BitmapManager.Scope
                };

                // Each handler captures its own scope name, so a click selects exactly that scope
                // and re-runs the insight query for it.
                menuItem1.Click += (_, __) =>
                {
                    CurrentScope.Text = Localization.Loc("Scope:") + localScope;
                    m_Scope = localScope;
                    PopulateQualityInsights(m_Scope);
                };

                flyout.Items.Add(menuItem1);
            }

            var menuItem2 = new MenuItem
            {
                Header = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Spacing = 6,
                    Children =
                    {
                        new Image { Source = BitmapManager.Scope, Width = 16, Height = 16 },
                        new TextBlock { Text = Localization.Loc("Define New Scope...") }
                    }
                },
                Icon = BitmapManager.Scope
            };

            menuItem2.Click += (_, __) => m_MainView.ShowScopes();

            flyout.Items.Add(menuItem2);


            // Only the label and m_Scope change here; insights are not reloaded. If the previous
            // scope was removed, the Solution entry becomes current.
            if (prevScope != null && _scopes.Contains(prevScope))
            {
                m_Scope = prevScope;
                CurrentScope.Text = Localization.Loc("Scope:") + prevScope;
            }
            else
            {
                m_Scope = _scopes.FirstOrDefault();
                CurrentScope.Text = Localization.Loc("Scope:") + m_Scope;
            }
        }

        public void Init()
        {
            if (!m_isInitialized)
            {
                PopulateHeader();
                PopulateQualityInsights("Solution");
                m_isInitialized = true;
                // ToList gives a fresh list, so the Solution entry inserted by PopulateScopeFlyout
                // does not alter the stored settings.
                PopulateScopeFlyout(m_MainView.ConfigSettings.Scopes.Select(s => s.Name).ToList());
                m_MainView.ConfigSettings.ScopesChanged += ConfigSettings_ScopesChanged;
            }
        }

        private Bitmap LoadAssetBitmap(string relativePath)
        {
            // Assets are resolved from the XDepend.GUI assembly; a missing path makes
            // AssetLoader.Open throw.
            var uri = new Uri($"avares://XDepend.GUI/Assets/{relativePath}");
            // The stream is disposed when the method returns.
            using var stream = Avalonia.Platform.AssetLoader.Open(uri);
            return new Bitmap(stream);
        }

        private void SetupSection(string name)
        {
            // For name "Details" the controls are ToggleDetails, PanelDetails and IconDetails; if
            // any is missing the section is left unchanged.
            var toggle = this.FindControl<ToggleButton>($"Toggle{name}");
            var panel = this.FindControl<Grid>($"Panel{name}");
            var icon = this.FindControl<TextBlock>($"Icon{name}");
            if(toggle != null && panel != null && icon != null)
            {
                // The panel starts expanded with the down marker, whatever the toggle's initial
                // state.
                panel.IsVisible = true;

                icon.Text = "v";
                icon.FontSize = 13;

                toggle.IsCheckedChanged += (_, __) =>
                {
                    // A null IsChecked counts as collapsed.
                    var isPanelChecked = toggle.IsChecked == true;
                    panel.IsVisible = isPanelChecked;
                    icon.Text = isPanelChecked ? "v" : ">";
                };
            }
        }
    }
}
