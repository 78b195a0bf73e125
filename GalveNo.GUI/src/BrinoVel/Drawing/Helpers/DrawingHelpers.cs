/*
 * Holds the shared colors, brushes and typefaces that are set once in the static constructor, plus
 * Avalonia helpers that build shapes and measure, wrap and shorten text. All typefaces use one
 * font family, chosen when the class is first touched. The text helpers measure through
 * FormattedText and round widths up to whole pixels. DrawMultiLineString relies on GetTokenWidth
 * to decide where lines wrap. Each shape is a StreamGeometry filled by opening a context and
 * drawing one closed figure.
 */
using System;
using System.Globalization;
using Avalonia;
using Avalonia.Media;
using Color = Avalonia.Media.Color;

namespace BrinoVel.Drawing.Helpers;

internal static class DrawingHelpers
{
    public static Color VIEWBACKCOLOR;
    public static Color TEXTCOLOR;
    public static Color METRICCOLOR;
    
    /// <summary>
    /// TEXTBRUSH and METRICBRUSH are built from TEXTCOLOR and METRICCOLOR in the static
    /// constructor. Color is a struct, so changing those color fields later leaves these brushes
    /// unchanged.
    /// </summary>
    public static IBrush TEXTBRUSH;
    public static IBrush TEXTLIGHTBRUSH;
    public static IBrush BACKBRUSH;
    public static IBrush METRICBRUSH;
    public static IBrush TABSBACK;
    public static IBrush TABACTIVEBACK;
    public static IBrush TABBACK;

    /// <summary>
    /// A Typeface holds family, style, weight and stretch but no size. The Small, Medium, Link and
    /// BigTitle variants therefore differ from the regular ones only by weight, and the size comes
    /// from the font size properties below.
    /// </summary>
    public static Typeface RegularTypeface { get; }
    public static Typeface UserTypeface { get; }
    public static Typeface ItalicTypeface { get; }
    public static Typeface BoldTypeface { get; }
    public static Typeface SmallRegularTypeface { get; }
    public static Typeface SmallBoldTypeface { get; }
    public static Typeface MediumRegularTypeface { get; }
    public static Typeface MediumBoldTypeface { get; }
    public static Typeface LinkTypeface { get; }
    public static Typeface BigTitleTypeface { get; }

    public static double RegularFontSize { get; } = 12;
    public static double SmallFontSize { get; } = 8;
    public static double MediumFontSize { get; } = 10;
    public static double LinkFontSize { get; } = 12;
    public static double BigTitleFontSize { get; } = 18;

    static DrawingHelpers()
    {
        VIEWBACKCOLOR = Colors.White;
        TEXTCOLOR = Color.FromArgb(255, 33, 33, 33);
        METRICCOLOR = Colors.DarkRed;
        TEXTBRUSH = new SolidColorBrush(TEXTCOLOR);
        TEXTLIGHTBRUSH = Brushes.Gray;
        BACKBRUSH = new SolidColorBrush(Color.FromArgb(255, 249, 245, 255));
        METRICBRUSH = new SolidColorBrush(METRICCOLOR);
        TABSBACK = new SolidColorBrush(Color.FromArgb(255, 54, 78, 111));
        TABACTIVEBACK = new SolidColorBrush(Color.FromArgb(255, 51, 153, 255));
        TABBACK = new SolidColorBrush(Color.FromArgb(255, 77, 96, 130));

        // Use "Cascadia Mono" when it is the default font family, otherwise fall back to "Arial"
        var fontName = "Cascadia Mono";
        // The match is a case-insensitive substring test, so any default family name containing
        // "Cascadia Mono" keeps it. Every other default switches to Arial.
        if (!FontFamily.Default.Name.Contains(fontName, StringComparison.OrdinalIgnoreCase))
        {
            fontName = "Arial";
        }
        
        var familyName = new FontFamily(fontName);
        RegularTypeface = new Typeface(familyName, FontStyle.Normal, FontWeight.Normal, FontStretch.Normal);
        // UserTypeface is not a separate face; it gets the same value as RegularTypeface.
        UserTypeface = RegularTypeface;
        ItalicTypeface = new Typeface(familyName, FontStyle.Italic, FontWeight.Normal, FontStretch.Normal);
        BoldTypeface = new Typeface(familyName, FontStyle.Normal, FontWeight.Bold, FontStretch.Normal);
        SmallRegularTypeface = new Typeface(familyName, FontStyle.Normal, FontWeight.Normal, FontStretch.Normal);
        SmallBoldTypeface = new Typeface(familyName, FontStyle.Normal, FontWeight.Bold, FontStretch.Normal);
        MediumRegularTypeface = new Typeface(familyName, FontStyle.Normal, FontWeight.Normal, FontStretch.Normal);
        MediumBoldTypeface = new Typeface(familyName, FontStyle.Normal, FontWeight.Bold, FontStretch.Normal);
        LinkTypeface = new Typeface(familyName, FontStyle.Normal, FontWeight.Normal, FontStretch.Normal);
        BigTitleTypeface = new Typeface(familyName, FontStyle.Normal, FontWeight.Bold, FontStretch.Normal);
    }

    /// <summary>
    /// Builds two mirrored triangles. For example, height 10 at (0,0) gives back a tip at (0,0) and
    /// a base at x=10 from y=-7 to 7; next has its tip at (23,0) and its base at x=13. Because
    /// height/2 is integer division, height 9 spans ±6.
    /// </summary>
    public static void CreateArrows(Point point, int height, ref StreamGeometry back, ref StreamGeometry next)
    {
        back = new StreamGeometry();
        using (var context = back.Open())
        {
            context.BeginFigure(new Point(point.X, point.Y), true);
            context.LineTo(new Point(point.X + height, point.Y - height / 2 - 2));
            context.LineTo(new Point(point.X + height, point.Y + height / 2 + 2));
            context.EndFigure(true);
        }

        next = new StreamGeometry();
        using (var context = next.Open())
        {
            context.BeginFigure(new Point(point.X + 2 * height + 3, point.Y), true);
            context.LineTo(new Point(point.X + height + 3, point.Y - height / 2 - 2));
            context.LineTo(new Point(point.X + height + 3, point.Y + height / 2 + 2));
            context.EndFigure(true);
        }
    }

    /// <summary>
    /// Traces the outline clockwise from the top edge. Each flagged corner gets a quarter arc of
    /// radius r; an unflagged corner gets a line to the sharp corner point and then continues. The
    /// radius is used as given, with no limit against the rectangle's size.
    /// </summary>
    public static StreamGeometry CreateRoundedRectangle(Rect rect, double radius, RectangleCorners corners)
    {
        var geometry = new StreamGeometry();
        using (var context = geometry.Open())
        {
            var left = rect.X;
            var top = rect.Y;
            var width = rect.Width;
            var height = rect.Height;
            var right = left + width;
            var bottom = top + height;
            var r = radius;

            // The start sits at left+r even when TopLeft is not rounded. In that case the last
            // steps reach (left,top) and the closing segment runs back along the top edge.
            context.BeginFigure(new Point(left + r, top), true);

            // Top-right corner
            context.LineTo(new Point(right - r, top));
            if (corners.HasFlag(RectangleCorners.TopRight))
                context.ArcTo(new Point(right, top + r), new Size(r, r), 0, false, SweepDirection.Clockwise);
            else
                context.LineTo(new Point(right, top));

            // Bottom-right corner
            context.LineTo(new Point(right, bottom - r));
            if (corners.HasFlag(RectangleCorners.BottomRight))
                context.ArcTo(new Point(right - r, bottom), new Size(r, r), 0, false, SweepDirection.Clockwise);
            else
                context.LineTo(new Point(right, bottom));

            // Bottom-left corner
            context.LineTo(new Point(left + r, bottom));
            if (corners.HasFlag(RectangleCorners.BottomLeft))
                context.ArcTo(new Point(left, bottom - r), new Size(r, r), 0, false, SweepDirection.Clockwise);
            else
                context.LineTo(new Point(left, bottom));

            // Top-left corner
            context.LineTo(new Point(left, top + r));
            if (corners.HasFlag(RectangleCorners.TopLeft))
                context.ArcTo(new Point(left + r, top), new Size(r, r), 0, false, SweepDirection.Clockwise);
            else
                context.LineTo(new Point(left, top));

            context.EndFigure(true);
        }
        return geometry;
    }

    /// <summary>
    /// Rounds up, so a measured width of 10.2 becomes 11.
    /// </summary>
    public static int GetTokenWidth(string text, Typeface typeface, double fontSize)
    {
        var ftext = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, fontSize, Brushes.Black);
        return (int)Math.Ceiling(ftext.Width);
    }

    public static int GetHeight(this Typeface typeface, double fontSize)
    {
        // The height of a single "A", rounded up, stands in for the line height of the typeface at
        // that size.
        var ftext = new FormattedText("A", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, fontSize, Brushes.Black);
        return (int)Math.Ceiling(ftext.Height);
    }

    /// <summary>
    /// Splits on single spaces and wraps when a word would pass width, which is an absolute x
    /// limit, not a width measured from xPos. For example, with xPos 10, width 100, a space of 4
    /// and words 50 and 40 wide: the first word ends at 60, the next starts at 64, and 104 &gt; 100
    /// sends it to the next line at x=10. A word wider than the space is drawn anyway, and repeated
    /// spaces produce empty tokens that still add spacing. The return value is the top of the last
    /// line.
    /// </summary>
    public static int DrawMultiLineString(DrawingContext context, Typeface typeface, double fontSize, IBrush brush, string text, int xPos, int yPos, int width)
    {
        string[] words = text.Split(' ');
        int xOffset = xPos;
        int yOffset = yPos;

        var ftext = new FormattedText("X", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, fontSize, brush);
        // Truncated rather than rounded up, unlike the widths.
        int lineH = (int)ftext.Height;
        int spaceW = GetTokenWidth(" ", typeface, fontSize);

        foreach (string token in words)
        {
            int tokenW = GetTokenWidth(token, typeface, fontSize);
            if (xOffset + tokenW > width)
            {
                yOffset += lineH;
                xOffset = xPos;
            }

            var text2Write = new FormattedText(token, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, fontSize, brush);
            context.DrawText(text2Write, new Point(xOffset, yOffset));

            xOffset += tokenW + spaceW;
        }
        return yOffset;
    }

    /// <summary>
    /// Lower bounds are inclusive: 80 and above is green, 79 falls to the next band, and anything
    /// below 20, negatives included, is red.
    /// </summary>
    public static Color GeMaintainabilitytBackColor(int maintainabilityIndex)
    {
        // Scale it into colors (red -> yellow -> green)
        if (maintainabilityIndex >= 80) return Color.FromArgb(255, 100, 255, 100);
        if (maintainabilityIndex >= 60) return Color.FromArgb(255, 220, 255, 170);
        if (maintainabilityIndex >= 40) return Color.FromArgb(255, 255, 255, 200);
        if (maintainabilityIndex >= 20) return Color.FromArgb(255, 255, 170, 100);
        return Color.FromArgb(255, 255, 120, 120);
    }

    /// <summary>
    /// Assumes every character has the same width. For example, 40 characters measuring 200 against
    /// width 100 gives nbChar 20, so the first 14 characters plus "..." are returned. When nbChar
    /// is 6 or less, the full text comes back unshortened.
    /// </summary>
    public static string GetTokenText(string text, Typeface typeface, double fontSize, int width)
    {
        var ftext = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, fontSize, Brushes.Black);
        double textWidth = ftext.Width;
        if (textWidth < width) return text;
        // A zero measured width can only reach here when width is zero or negative; this check
        // keeps the division from running by zero.
        if (textWidth > 0)
        {
            int nbChar = (int)(text.Length * width / textWidth);
            return nbChar > 6 ? text.Substring(0, nbChar - 6) + "..." : text;
        }
        return text;
    }
}
