/*
 * Shows the saved GUI settings in a theme combo box and two number boxes, enables Save and Cancel
 * once they are edited, and writes them back to the settings file. The constructor loads the
 * values while _isInitializing keeps theme-selection events from counting as edits. Saving stores
 * the values, hands the object to MainView and disables the buttons. Cancel reloads the values
 * from the file.
 */
using Avalonia.Controls;
using IxlaVel.Windows;

namespace GalveNo.GUI
{
    public partial class GuiSettings : UserControl
    {                
        GuiSettingsData _settings;
        bool _isDirty = false;
        bool _isInitializing = true;
        MainView m_MainView;

        public GuiSettings(MainView mainView)
        {
            InitializeComponent();
            m_MainView = mainView;
            LoadSettings();
            _isInitializing = false;
            // Loading text into the number boxes fires their TextChanged handlers, which ignore
            // _isInitializing and enable the buttons, so they are switched off again here.
            EnableButtons(false);                        
        }

        void ThemeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_isInitializing) 
                return;
            MarkDirty();
        }

        void LoadSettings()
        {
            _settings = GuiSettingsData.Load(AppPaths.GuiSettingsFile);
            SetComboBoxSelection(_settings.Theme);
            NodeLimitBox.Text = _settings.NodeLimit.ToString();
            CompactLimitBox.Text = _settings.CompactLimit.ToString();
        }

        void SetComboBoxSelection(string theme)
        {
            foreach (ComboBoxItem item in ThemeCombo.Items)
            {
                if (item.Tag?.ToString() == theme)
                {
                    ThemeCombo.SelectedItem = item;
                    return;
                }
            }
            // A theme that matches no item's Tag falls back to the first item.
            ThemeCombo.SelectedIndex = 0;
        }

        void SaveSettings()
        {
            // Falls back to "Light" when no item is selected or the item has no Tag.
            string selectedTheme = (ThemeCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? "Light";
            // A failed parse leaves 0, so typing "abc" saves a NodeLimit of 0.
            int.TryParse(NodeLimitBox.Text, out int nodeLimit);
            int.TryParse(CompactLimitBox.Text, out int compactLimit);
            bool themeChanged = (selectedTheme != _settings.Theme);

            if (themeChanged)
                MessageBox.Show(this, "Theme", @"New theme will be applied after next IxlaVel restart", MessageKind.Info);
                                            
            _settings.Theme = selectedTheme;
            _settings.NodeLimit = nodeLimit;
            _settings.CompactLimit = compactLimit;
            _settings.Save(AppPaths.GuiSettingsFile);

            m_MainView.GuiSettingsData = _settings;
            _isDirty = false;
            EnableButtons(false);
        }

        void EnableButtons(bool enabled)
        {
            SaveChanges.IsEnabled = enabled;
            CancelChanges.IsEnabled = enabled;
        }

        void MarkDirty()
        {
            _isDirty = true;
            EnableButtons(true);
        }

        void NodeLimitBox_TextChanged(object? sender, TextChangedEventArgs e) => MarkDirty();
        void CompactLimitBox_TextChanged(object? sender, TextChangedEventArgs e) => MarkDirty();
        void Save_Click(object? sender, Avalonia.Interactivity.RoutedEventArgs e) => SaveSettings();
        void Cancel_Click(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            LoadSettings();
            // Reloading fires TextChanged, which enables the buttons again, so they are disabled
            // afterwards.
            EnableButtons(false);
        }
    }
}
