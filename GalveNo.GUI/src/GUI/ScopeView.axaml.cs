/*
 * Provides an Avalonia panel for editing one Scope: its name, its kind chosen from a combo box,
 * and a list of code elements picked from a code tree. Init fills the controls from the Scope and
 * resolves each stored element path to a node through platform proxy callbacks. Edits change only
 * the controls and m_IsChanged until a save writes the name, elements and kind back into the
 * Scope, notifies the platform proxy and hands the Scope to the parent MainView. Each list row is
 * a StackPanel whose Tag carries its node, and both the duplicate check on add and the save step
 * read that Tag back. Cancel reruns Init with force to reload the Scope's stored state.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Layout;
using IxlaVel.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalveNo.API.CodeModel;
using GalveNo.CodeModel;
using GalveNo.GUI.Helpers;
using GalveNo.GUI.Settings;
using GalveNo.Helpers;

namespace GalveNo.GUI
{
    using Avalonia.Media;
    using GalveNo.GUI.Components;

    public partial class ScopeView : UserControl, IXDependForm
    {
        /// <summary>
        /// The scope being edited. Its fields change only in SaveScope_Click and SaveScope, so
        /// Init(true) can restore the last saved state from it.
        /// </summary>
        Scope m_Scope;
        /// <summary>
        /// Set by the first Init, so later calls without force leave the controls untouched.
        /// </summary>
        bool m_isInitialised = false;
        MainView m_ParentWindow;
        TreeViewItem scopeTreeviewItem;
        /// <summary>
        /// Set to true by name, kind and list edits and cleared only by a save; CheckDataSaved
        /// reads it to decide whether to prompt.
        /// </summary>
        bool m_IsChanged;

        /// <summary>
        /// Stores the collaborators and hooks the name, kind and list button handlers; the controls
        /// are not filled until Init is called.
        /// </summary>
        public ScopeView(MainView parentWindow, TreeViewItem treeviewWorkingSetItem, Scope scope)
        {
            InitializeComponent();
            this.m_Scope = scope;
            m_ParentWindow = parentWindow;
            scopeTreeviewItem = treeviewWorkingSetItem;

            AddButton.Click += AddButton_Click;
            RemoveButton.Click += RemoveButton_Click;
            ScopeName.TextChanged += ScopeName_TextChanged;
            ScopeKindCombo.SelectionChanged += ScopeKindCombo_SelectionChanged;
        }
        private void ScopeKindCombo_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            CancelChanges.IsEnabled = true;
            SaveScopeButton.IsEnabled = true;

            // Combo item text is turned into an enum name by removing spaces, so a display text "A
            // B" parses as AB. With no selection the null-conditional chain yields null, TryParse
            // fails and m_IsChanged is left as it is, although both buttons were already enabled
            // above.
            var selectedItem = ScopeKindCombo.SelectedItem as ComboBoxItem;
            if (System.Enum.TryParse(selectedItem?.Content?.ToString()!.Replace(" ", ""), out ScopeKind result))
            {
                if (result != m_Scope.Kind)
                    m_IsChanged = true;
            }
        }

        private void ScopeName_TextChanged(object? sender, TextChangedEventArgs e)
        {
            // Only a name that differs from the stored one enables saving; typing the original
            // name back does not clear m_IsChanged or disable the buttons.
            if (ScopeName.Text != m_Scope.Name)
            {
                CancelChanges.IsEnabled = true;
                SaveScopeButton.IsEnabled = true;
                m_IsChanged = true;
            }
        }

        /// <summary>
        /// Asks for confirmation and lets the parent window remove the scope only when the dialog
        /// result is true.
        /// </summary>
        private async void RemoveScope_Click(object? sender, RoutedEventArgs e)
        {
            MesageResult result = await MessageBox.Show(m_ParentWindow, "Remove Scope", "Are you sure to remove the scope", MessageKind.Alert);
            if (result.DialogResult)
            {
                m_ParentWindow.RemoveScope(m_Scope);
            }
        }

        private void SaveScope_Click(object? sender, RoutedEventArgs e)
        {
            // The name is copied first so the ScopeChanged notification inside SaveScope carries
            // the new name.
            m_Scope.Name = ScopeName.Text;
            SaveScope();
            CancelChanges.IsEnabled = false;
            SaveScopeButton.IsEnabled = false;
            m_IsChanged = false;
        }

        private void CancelScopeChanges_Click(object? sender, RoutedEventArgs e)
        {
            // Init(true) reloads the controls from the saved Scope. The buttons are disabled
            // afterwards because setting the combo selection during Init can fire
            // ScopeKindCombo_SelectionChanged, which enables them again.
            this.Init(true);
            CancelChanges.IsEnabled = false;
            SaveScopeButton.IsEnabled = false;
        }

        private void RemoveButton_Click(object? sender, RoutedEventArgs e)
        {
            var scopeElement = ScopeList.SelectedItem;
            // With nothing selected, nothing is removed and the change state stays as it was.
            if (scopeElement == null) return;
            ScopeList.Items.Remove(scopeElement);
            CancelChanges.IsEnabled = true;
            SaveScopeButton.IsEnabled = true;
            m_IsChanged = true;
        }

        private bool HasChanged()
        {
            if (ScopeName.Text != m_Scope.Name)
                return true;
            return false;
        }

        /// <summary>
        /// Builds one list row from the node's icon and name. For any node that is not a project,
        /// it also adds a gray " from project " label with the project icon and the project name
        /// taken from extendedNodeBase. The node is stored in Tag so saving and the duplicate check
        /// can read it back.
        /// </summary>
        StackPanel GetNodeContainer(NodeBaseProxy node, ExtendedNodeBase extendedNodeBase)
        {
            var scopeContainer = new StackPanel() { Orientation = Orientation.Horizontal, Spacing = 6, Tag = node };
            var imageAssembly = new Image
            {
                Width = 16,
                Height = 16,
                Source = BitmapManager.GetBitmap(node.KindOfNode)
            };

            scopeContainer.Children.Add(imageAssembly);

            string nodeName = node.Name;
            // A conceptual namespace with an empty name is shown as Global Namespace.
            if (node.KindOfNode == KindOfElement.ConceptualNamespace && string.IsNullOrEmpty(node.Name))
                nodeName = "Global Namespace";

            scopeContainer.Children.Add(new TextBlock { Text = nodeName, VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center });
            if (node.KindOfNode != KindOfElement.Project)
            {
                scopeContainer.Children.Add(new TextBlock { Text = " from project ", VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center, Foreground = Avalonia.Media.Brushes.Gray });
                scopeContainer.Children.Add(new Image
                {
                    Width = 14,
                    Height = 14,
                    Source = BitmapManager.GetBitmap(KindOfElement.Project),
                    Margin = new Thickness(2, 0, 2, 0)
                });

                scopeContainer.Children.Add(new TextBlock { Text = extendedNodeBase.ProjectName, VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center, Foreground = Avalonia.Media.Brushes.SteelBlue, FontWeight = FontWeight.SemiBold });
            }

            return scopeContainer;
        }

        void SaveScope()
        {
            // Save elements
            this.m_Scope.Elements.Clear();
            // Collects the node ids of saved elements for the ScopeChanged notification; the set
            // keeps each id once.
            HashSet<int> elements = new HashSet<int>();
            foreach (var element in ScopeList.Items)
            {
                if (element is StackPanel panel)
                {
                    var tag = panel.Tag;
                    if (tag is NodeBaseProxy node)
                    {
                        // The full name comes from the extended node delivered to the callback.
                        // Rows whose full name is empty are left out of both Elements and the id
                        // set.
                        CCApplication.GetInstance().PlatformProxy.GetExtendedNodeBase(node.Id, extendedNode =>
                        {
                            string fullname = ControlsHelper.GetFullNameWithScope(node, extendedNode);
                            if (fullname != "")
                            {
                                this.m_Scope.Elements.Add(fullname);
                                if (!elements.Contains(node.Id))
                                    elements.Add(node.Id);
                            }
                        });
                    }
                }
            }

            // Save scope kind
            var selectedItem = ScopeKindCombo.SelectedItem as ComboBoxItem;
            // Kind is overwritten only when the selected item's text, with spaces removed, parses
            // as a ScopeKind; otherwise the previous kind is kept.
            if (selectedItem != null && System.Enum.TryParse(selectedItem?.Content?.ToString()!.Replace(" ", ""), out ScopeKind result))
            {
                this.m_Scope.Kind = result;
            }

            // The platform proxy is told the scope name and node ids before the parent window
            // stores the Scope.
            CCApplication.GetInstance().PlatformProxy.ScopeChanged(m_Scope.Name, elements);
            // Save scope
            m_ParentWindow.SaveScope(m_Scope);
        }

        private void AddButton_Click(object? sender, RoutedEventArgs e)
        {
            var node = CodeTreeView.GetSelectedCodeElement();
            if (node != null)
            {
                // m_IsChanged is set as soon as an element is selected, even if the callback then
                // finds an empty full name or a duplicate and adds no row. The buttons are enabled
                // only when a row is actually added.
                m_IsChanged = true;
                CCApplication.GetInstance().PlatformProxy.GetExtendedNodeBase(node.Id, extendedNode =>
                {
                    var fullname = ControlsHelper.GetFullNameWithScope(node, extendedNode);
                    if (fullname != "")
                    {
                        // Only elements not already in the list are added to it.
                        if (!ScopeList.Items.OfType<StackPanel>().Any(p => p.Tag is NodeBaseProxy n && n.Id == node.Id))
                        {
                            ScopeList.Items.Add(GetNodeContainer(node, extendedNode));
                            CancelChanges.IsEnabled = true;
                            SaveScopeButton.IsEnabled = true;
                        }
                    }
                });

            }
        }

        /// <summary>
        /// Fills the controls from m_Scope on the first call, or on every call when force is true.
        /// Rows are added from nested callbacks: each stored path is first resolved to a code
        /// entity, paths with no entity are skipped, and the entity's extended node supplies the
        /// project name for the row.
        /// </summary>
        public void Init(bool force = false)
        {
            if (!m_isInitialised || force)
            {
                m_isInitialised = true;
                ScopeList.Items.Clear();
                CodeTreeView.Init(m_ParentWindow, true);
                ScopeName.Text = m_Scope.Name;

                // Selects the combo item whose text without spaces equals the kind's enum name; if
                // none matches, the selection is set to null.
                var kindComboItem = ScopeKindCombo.Items
                    .OfType<ComboBoxItem>()
                    .FirstOrDefault(i => i.Content?.ToString()!.Replace(" ", "") == m_Scope.Kind.ToString());

                ScopeKindCombo.SelectedItem = kindComboItem;

                foreach (string elementPath in m_Scope.Elements)
                {
                    CCApplication.GetInstance().PlatformProxy.GetCodeElementId(elementPath, codeEntity =>
                    {
                        if (codeEntity != null)
                        {
                            CCApplication.GetInstance().PlatformProxy.GetExtendedNodeBase(codeEntity.Id, extendedNode =>
                            {
                                ScopeList.Items.Add(GetNodeContainer(codeEntity, extendedNode));
                            });
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Called through IXDependForm. When there are unsaved edits it asks the user and, on a
        /// true dialog result, runs the same path as the save button with null arguments, which
        /// SaveScope_Click does not use.
        /// </summary>
        async Task IXDependForm.CheckDataSaved()
        {
            if (m_IsChanged)
            {
                var ret = await MessageBox.Show(m_ParentWindow, "Save", "Do you want to save the modified config.", MessageKind.Alert);
                if (ret.DialogResult)
                {
                    SaveScope_Click(null, null);
                }
            }
        }
    }
}
