using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using System.IO;
using GalveNo.GUI.Helpers;
namespace GalveNo.GUI.Settings;
public partial class CodeToAnalyze : UserControl
{
    /// <summary>
    /// Builds one project row. Every binding here resolves against the row's DataContext, which is
    /// the project entry.
    /// </summary>
    private Control BuildProjectItem(object? item, INameScope scope)
    {
        // Children are docked in the order they are added. So the links go in first with
        // Dock.Right, which puts Remove at the far right and Edit to its left.
        var panel = new DockPanel
        {
            LastChildFill = true,
            Margin = new Thickness(5, 5, 5, 5)
        };

        var removeLink = new TextBlock();
        panel.Children.Add(removeLink);
        SetLocalizedText(removeLink, "Remove");
        // A resource observable rather than a one-off lookup, so the colour changes when the theme
        // does.
        removeLink.Bind(TextBlock.ForegroundProperty, removeLink.GetResourceObservable("LinkForeground"));
        removeLink.Cursor = new Cursor(StandardCursorType.Hand);
        removeLink.Margin = new Thickness(5, 0, 10, 0);
        removeLink.VerticalAlignment = VerticalAlignment.Center;
        removeLink.PointerPressed += RemoveProject_Click;
        // An empty Binding puts the row's item itself into Tag, so the click handler can tell
        // which project to act on.
        removeLink.Bind(Control.TagProperty, new Binding());
        DockPanel.SetDock(removeLink, Dock.Right);

        var editLink = new TextBlock();
        panel.Children.Add(editLink);
        SetLocalizedText(editLink, "Edit");
        editLink.Bind(TextBlock.ForegroundProperty, editLink.GetResourceObservable("LinkForeground"));
        editLink.Cursor = new Cursor(StandardCursorType.Hand);
        editLink.Margin = new Thickness(10, 0, 10, 0);
        editLink.VerticalAlignment = VerticalAlignment.Center;
        editLink.PointerPressed += EditProject_Click;
        editLink.Bind(Visual.IsVisibleProperty, new Binding("IsSolution"));
        editLink.Bind(Control.TagProperty, new Binding());
        DockPanel.SetDock(editLink, Dock.Right);

        var icon = new Image();
        panel.Children.Add(icon);
        icon.Bind(Image.SourceProperty, new Binding("Icon"));
        icon.Width = 20;
        icon.Height = 20;
        icon.VerticalAlignment = VerticalAlignment.Center;
        DockPanel.SetDock(icon, Dock.Left);

        var pathText = new TextBlock();
        panel.Children.Add(pathText);
        pathText.Bind(TextBlock.TextProperty, new Binding("Name"));
        pathText.Width = 600;
        pathText.VerticalAlignment = VerticalAlignment.Center;
        // Long paths are cut at a character and end with an ellipsis, keeping the fixed 600 width.
        pathText.TextTrimming = TextTrimming.CharacterEllipsis;
        pathText.Margin = new Thickness(10, 0, 0, 0);
        DockPanel.SetDock(pathText, Dock.Left);
        pathText.Bind(TextBlock.ForegroundProperty, pathText.GetResourceObservable("TextPrimary"));

        var configComboBox = new ComboBox();
        // Added last, so LastChildFill hands it the remaining space rather than its Dock.Left
        // position.
        panel.Children.Add(configComboBox);
        configComboBox.Bind(ItemsControl.ItemsSourceProperty, new Binding("Configurations"));
        configComboBox.Bind(SelectingItemsControl.SelectedItemProperty, new Binding("SelectedConfiguration"));
        configComboBox.Bind(Visual.IsVisibleProperty, new Binding("IsVSProject"));
        configComboBox.Width = 150;
        configComboBox.Margin = new Thickness(10, 0, 0, 0);
        configComboBox.VerticalAlignment = VerticalAlignment.Center;
        DockPanel.SetDock(configComboBox, Dock.Left);
        configComboBox.Bind(Control.TagProperty, new Binding());
        configComboBox.SelectionChanged += ConfigComboBox_SelectionChanged;
        configComboBox.Bind(TemplatedControl.ForegroundProperty, configComboBox.GetResourceObservable("TextPrimary"));
        configComboBox.Bind(TemplatedControl.BackgroundProperty, configComboBox.GetResourceObservable("CardBackground"));
        configComboBox.Bind(TemplatedControl.BorderBrushProperty, configComboBox.GetResourceObservable("BorderBrushDefault"));

        return panel;
    }

#if false // same as SetLocalizedText in CodeToAnalyze.BuildLayout.axaml.cs, which is built
    private static void SetLocalizedText(TextBlock textBlock, string key)
    {
        // A binding result is bound so the text can follow it. Any other result is set once.
        var value = new LocExtension(key).ProvideValue(null!);
        if (value is IBinding binding)
            textBlock.Bind(TextBlock.TextProperty, binding);
        else
            textBlock.Text = value?.ToString();
    }
#endif
}
