/*
 * Builds the small Avalonia controls the call graph uses: thin rounded bars that serve as splitter
 * grips, and text or icon-plus-text cells whose content comes from bindings on the given property
 * paths. Colours come from theme resource keys through dynamic resource bindings, so they follow
 * resource changes at run time. Each call returns a new, unparented control.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using System;
using GalveNo.API;
using Avalonia.Threading;

namespace GalveNo.GUI.Components
{
    public partial class CallGraph : UserControl
    {
        private Border BuildHorizontalGrip()
        {
            var grip = new Border
            {
                Width = 80,
                Height = 3,
                CornerRadius = new CornerRadius(3),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            grip.Bind(Border.BackgroundProperty, new DynamicResourceExtension("GridSplitterBackground"));
            return grip;
        }

        private Grid BuildIconTextItem(string iconPath, string textPath)
        {
            // The "Auto,*" columns let the icon column shrink to the 16px image while the label
            // takes all remaining width, which is where its wrapping happens.
            var item = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto,*"),
                Margin = new Thickness(4, 0, 2, 0)
            };

            var icon = new Image();
            item.Children.Add(icon);
            Grid.SetColumn(icon, 0);
            // If the converter key is missing or is not an IValueConverter, the cast yields null
            // and the binding runs without that conversion.
            icon.Bind(Image.SourceProperty, new Binding(iconPath)
            {
                Converter = this.FindResource("StringToBitmapConverter") as IValueConverter
            });
            icon.Width = 16;
            icon.Height = 16;
            icon.VerticalAlignment = VerticalAlignment.Center;

            var label = new TextBlock();
            item.Children.Add(label);
            Grid.SetColumn(label, 1);
            // Both bindings in the item resolve their paths against whatever DataContext the item
            // inherits where it is placed.
            label.Bind(TextBlock.TextProperty, new Binding(textPath));
            label.TextWrapping = TextWrapping.Wrap;
            label.VerticalAlignment = VerticalAlignment.Center;
            label.Margin = new Thickness(6, 0, 0, 0);
            label.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension("TextPrimary"));

            return item;
        }

        private TextBlock BuildTextCell(string textPath)
        {
            var cell = new TextBlock();
            cell.Bind(TextBlock.TextProperty, new Binding(textPath));
            cell.TextWrapping = TextWrapping.Wrap;
            cell.Margin = new Thickness(3, 0, 3, 0);
            cell.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension("TextSecondary"));
            return cell;
        }

        /// <summary>
        /// This cell differs from BuildTextCell only by its 2px top and bottom margin.
        /// </summary>
        private TextBlock BuildPaddedTextCell(string textPath)
        {
            var cell = new TextBlock();
            cell.Bind(TextBlock.TextProperty, new Binding(textPath));
            cell.TextWrapping = TextWrapping.Wrap;
            cell.Margin = new Thickness(3, 2, 3, 2);
            cell.Bind(TextBlock.ForegroundProperty, new DynamicResourceExtension("TextSecondary"));
            return cell;
        }

        private Border BuildVerticalGrip()
        {
            // No Height is set, so the Stretch alignment makes the 2px bar span the parent's full
            // height.
            var grip = new Border
            {
                Width = 2,
                CornerRadius = new CornerRadius(3),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Stretch,
                Margin = new Thickness(0)
            };
            grip.Bind(Border.BackgroundProperty, new DynamicResourceExtension("GridSplitterBackground"));
            return grip;
        }
    }
}
