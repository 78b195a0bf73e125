using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using GalveNo.API.Localization;

namespace GalveNo.GUI.Components
{
    /// <summary>
    /// The tips of the fix plan, shown in the main view's modal overlay; Close raises
    /// CloseRequested so the host can hide the overlay.
    /// </summary>
    public class TipsWindow : UserControl
    {
        public event Action CloseRequested;

        public TipsWindow()
        {
            var close = new Button { Content = Localization.Loc("Close"), HorizontalAlignment = HorizontalAlignment.Right };
            close.Click += (_, _) => CloseRequested?.Invoke();

            var panel = new StackPanel { Spacing = 8, Margin = new Thickness(16), MaxWidth = 600 };
            panel.Children.Add(new TextBlock { Text = Localization.Loc("Tips"), FontSize = 18, FontWeight = Avalonia.Media.FontWeight.Bold });
            foreach (var tip in new[]
            {
                "Click a count to open its query in Code Quest.",
                "Use the flag of a finding to pin it as high priority; the pinned filter shows only those.",
                "Change the scope to see the plan for a part of the code base.",
                "Import coverage data and external tools' issues to complete the plan."
            })
                panel.Children.Add(new TextBlock { Text = "• " + Localization.Loc(tip), TextWrapping = Avalonia.Media.TextWrapping.Wrap });
            panel.Children.Add(close);

            var border = new Border { Child = panel, BorderThickness = new Thickness(1) };
            border.Bind(Border.BackgroundProperty, new DynamicResourceExtension("CardBackground"));
            border.Bind(Border.BorderBrushProperty, new DynamicResourceExtension("BorderBrushDefault"));
            Content = border;
        }
    }
}
