using System;
using System.Collections.Generic;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace GalveNo.Helpers;

/// <summary>
/// The brushes and colours that views build in code. Init chooses the light or dark set once,
/// from the theme requested when MainView starts (as BitmapManager does for the images).
/// </summary>
public static class ColorsManager
{
    // Theme dependent
    public static SolidColorBrush TextPrimary;
    public static SolidColorBrush CardBackground;
    public static SolidColorBrush BorderBrushDefault;
    public static Pen BorderBrushDefaultPen;
    public static SolidColorBrush ToolbarBackground;
    public static SolidColorBrush MatrixBackground;
    public static SolidColorBrush LinkForeground;
    public static SolidColorBrush LinkForeground2;
    public static SolidColorBrush SelectedTab;
    public static SolidColorBrush QueryGridParentRowColor;
    public static SolidColorBrush HighlightBrush;
    public static SolidColorBrush NormalNode;
    public static SolidColorBrush DarkNormalNode;
    public static SolidColorBrush SelectedNode;
    public static SolidColorBrush HoveredNode;
    public static Color BorderNode;
    public static SolidColorBrush BorderNodeBrush;
    public static Color ThirdBorderNode;
    public static SolidColorBrush ThirdBorderNodeBrush;

    // Same in both themes
    public static SolidColorBrush TransparentColor = new SolidColorBrush(Colors.Transparent);
    public static SolidColorBrush CornflowerBlue = new SolidColorBrush(Color.FromUInt32(0xFF39ADDFu));
    public static SolidColorBrush SelectedBlue = new SolidColorBrush(Color.FromUInt32(0xFF2196F3u));
    public static SolidColorBrush PassTag = new SolidColorBrush(Color.FromUInt32(0xFF4E8B79u));
    public static SolidColorBrush WarnTag = new SolidColorBrush(Color.FromUInt32(0xFFFFA500u));
    public static SolidColorBrush FailTag = new SolidColorBrush(Color.FromUInt32(0xFFD9534Fu));
    public static SolidColorBrush GreenBrush = new SolidColorBrush(Color.FromUInt32(0xFFDEF0E4u));
    public static SolidColorBrush RedBrush = new SolidColorBrush(Color.FromUInt32(0xFFF6E2E1u));
    public static SolidColorBrush YellowBrush = new SolidColorBrush(Color.FromUInt32(0xFFFFEDC8u));
    public static SolidColorBrush LightGray2 = new SolidColorBrush(Color.FromUInt32(0xFFD3D3D3u));
    public static ImmutableSolidColorBrush LightPink2 = new ImmutableSolidColorBrush(0xFFF6E2E1u);
    public static ImmutableSolidColorBrush Blue = new ImmutableSolidColorBrush(0xFFE8EEF7u);
    public static ImmutableSolidColorBrush BlueBorder = new ImmutableSolidColorBrush(0xFF324AF6u);
    public static ImmutableSolidColorBrush Green = new ImmutableSolidColorBrush(0xFFDEF0E4u);
    public static ImmutableSolidColorBrush GreenBorder = new ImmutableSolidColorBrush(0xFF008000u);
    public static ImmutableSolidColorBrush Yellow = new ImmutableSolidColorBrush(0xFFFFEDC8u);
    public static ImmutableSolidColorBrush YellowBorder = new ImmutableSolidColorBrush(0xFFFFA500u);
    public static ImmutableSolidColorBrush Purple = new ImmutableSolidColorBrush(0xFFDADCFAu);
    public static ImmutableSolidColorBrush PurpleBorder = new ImmutableSolidColorBrush(0xFF1E5AA8u);
    public static SolidColorBrush CriticalIssue = new SolidColorBrush(Color.FromUInt32(0xFFFF0000u));
    public static SolidColorBrush HighIssue = new SolidColorBrush(Color.FromUInt32(0xFFFF6B6Bu));
    public static SolidColorBrush MediumIssue = new SolidColorBrush(Color.FromUInt32(0xFFFFA500u));
    public static SolidColorBrush LowIssue = new SolidColorBrush(Color.FromUInt32(0xFF808080u));
    public static SolidColorBrush UsedNode = new SolidColorBrush(Color.FromUInt32(0xFF008000u));
    public static SolidColorBrush UsedNodeLight = new SolidColorBrush(Color.FromUInt32(0xFFDEF0E4u));
    public static SolidColorBrush UsingMeNode = new SolidColorBrush(Color.FromUInt32(0xFF324AF6u));
    public static SolidColorBrush UsingMeNodeLight = new SolidColorBrush(Color.FromUInt32(0xFFDADCFAu));
    public static SolidColorBrush DirectCycleNode = new SolidColorBrush(Color.FromUInt32(0xFFFF0000u));
    public static SolidColorBrush IndirectCycleNode = new SolidColorBrush(Color.FromUInt32(0xFFFFA500u));

    private static readonly Dictionary<string, SolidColorBrush> s_CachedBrushes = new();

    static ColorsManager()
    {
        Init(false);
    }

    public static void Init(bool isDark)
    {
        TextPrimary = new SolidColorBrush(Color.FromUInt32(isDark ? 0xFFD4D4D4u : 0xFF222222u));
        CardBackground = new SolidColorBrush(Color.FromUInt32(isDark ? 0xFF2D2D30u : 0xFFFFFFFFu));
        BorderBrushDefault = new SolidColorBrush(Color.FromUInt32(isDark ? 0xFF3E3E42u : 0xFFD3D3D3u));
        BorderBrushDefaultPen = new Pen(BorderBrushDefault, 1);
        ToolbarBackground = new SolidColorBrush(Color.FromUInt32(isDark ? 0xFF252526u : 0xFFF3F3F3u));
        MatrixBackground = new SolidColorBrush(Color.FromUInt32(isDark ? 0xFF1E1E1Eu : 0xFFF5F5F5u));
        LinkForeground = new SolidColorBrush(Color.FromUInt32(isDark ? 0xFF39ADDFu : 0xFF1E5AA8u));
        LinkForeground2 = new SolidColorBrush(Color.FromUInt32(isDark ? 0xFF5A9EE0u : 0xFF324AF6u));
        SelectedTab = new SolidColorBrush(Color.FromUInt32(isDark ? 0xFF3A3A6Au : 0xFFDADCFAu));
        QueryGridParentRowColor = new SolidColorBrush(Color.FromUInt32(isDark ? 0xFF2A2A2Au : 0xFFECECECu));
        HighlightBrush = new SolidColorBrush(Color.FromUInt32(isDark ? 0xFF3A3A6Au : 0xFFFFEDC8u));
        NormalNode = new SolidColorBrush(Color.FromUInt32(0xFFE8EEF7u));
        DarkNormalNode = new SolidColorBrush(Color.FromUInt32(0xFF3A3A44u));
        SelectedNode = new SolidColorBrush(Color.FromUInt32(isDark ? 0xFF3A3A6Au : 0xFFDADCFAu));
        HoveredNode = new SolidColorBrush(Color.FromUInt32(isDark ? 0xFF5A5A5Eu : 0xFFE5E5E5u));
        BorderNode = Color.FromUInt32(isDark ? 0xFF808080u : 0xFF444444u);
        BorderNodeBrush = new SolidColorBrush(BorderNode);
        ThirdBorderNode = Color.FromUInt32(0xFFA0A0A0u);
        ThirdBorderNodeBrush = new SolidColorBrush(ThirdBorderNode);
        s_CachedBrushes.Clear();
    }

    /// <summary>
    /// A brush for a colour string such as "#FF8800"; one brush per string.
    /// </summary>
    public static SolidColorBrush GetCachedBrush(string color)
    {
        if (string.IsNullOrEmpty(color))
            return TransparentColor;
        if (!s_CachedBrushes.TryGetValue(color, out var brush))
        {
            brush = new SolidColorBrush(Color.Parse(color));
            s_CachedBrushes[color] = brush;
        }
        return brush;
    }

    /// <summary>
    /// The brush of a palette colour; on a dark theme the colour is darkened.
    /// </summary>
    public static SolidColorBrush GetBrush(string color, bool isDark)
    {
        var c = string.IsNullOrEmpty(color) ? Colors.Gray : Color.Parse(color);
        if (isDark)
            c = Color.FromArgb(c.A, (byte)(c.R * 0.6), (byte)(c.G * 0.6), (byte)(c.B * 0.6));
        return new SolidColorBrush(c);
    }

    /// <summary>
    /// Mixes the colour with white; amount 0 keeps it, 1 gives white.
    /// </summary>
    public static Color ToPastel(Color color, double amount)
    {
        return Color.FromArgb(color.A,
            (byte)(color.R + (255 - color.R) * amount),
            (byte)(color.G + (255 - color.G) * amount),
            (byte)(color.B + (255 - color.B) * amount));
    }

    /// <summary>
    /// Background of a debt rating A (best) to E (worst).
    /// </summary>
    public static IBrush DebtBackColor(string rating)
    {
        return rating?.Trim() switch
        {
            "A" => new SolidColorBrush(Color.FromUInt32(0xFF008000u)),
            "B" => new SolidColorBrush(Color.FromUInt32(0xFF7CB342u)),
            "C" => new SolidColorBrush(Color.FromUInt32(0xFFFFC107u)),
            "D" => new SolidColorBrush(Color.FromUInt32(0xFFFFA500u)),
            "E" => new SolidColorBrush(Color.FromUInt32(0xFFFF0000u)),
            _ => TransparentColor
        };
    }

    public static IBrush DebtForeColor(string rating)
    {
        return rating?.Trim() is "C" or "D" ? Brushes.Black : Brushes.White;
    }

    /// <summary>
    /// Colour of a percentage such as a maintainability index: red under 10, orange under 20,
    /// green above.
    /// </summary>
    public static IBrush GetPercentColor(int percent)
    {
        return new SolidColorBrush(Color.Parse(GetPercentHexColor(percent)));
    }

    public static IBrush GetPercentForeColor(int percent)
    {
        return percent >= 10 && percent < 20 ? Brushes.Black : Brushes.White;
    }

    public static string GetPercentHexColor(int percent)
    {
        if (percent < 10)
            return "#FF0000";
        if (percent < 20)
            return "#FFA500";
        return "#008000";
    }

    /// <summary>
    /// Colour of a cyclomatic complexity: green up to 10, orange up to 20, red above.
    /// </summary>
    public static IBrush GetCCColor(int cc)
    {
        if (cc > 20)
            return CriticalIssue;
        if (cc > 10)
            return MediumIssue;
        return UsedNode;
    }
}
