/*
 * Builds inline content that shows how a metric changed between an old value and a new one. An
 * arrow image and a colour are chosen from the direction of change and a DiffEvolutionKind, which
 * says whether a rise counts as good or bad. GetMetricWithDiff lays out caption, value and unit,
 * then appends what the numeric GetDiffInfo returns. GetDiffText produces a signed string, and the
 * string overload of GetDiffInfo reads the direction back from that string's leading sign.
 * GetDiffImage maps a plain kind keyword straight to an image.
 */
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using System;
using System.Collections.Generic;

namespace GalveNo.Helpers
{
    class DiffHelper
    {
        /// <summary>
        /// Unknown or mismatched keywords keep the NODIFF image, and "normal" maps only to the
        /// upward arrow.
        /// </summary>
        public static List<Inline> GetDiffImage(string kind)
        {
            var list = new List<Inline>();

            var bitmap = BitmapManager.NODIFF;

            if (kind == "normal")
                bitmap = BitmapManager.NormalUp;
            else if (kind == "upok")
                bitmap = BitmapManager.OkUp;
            else if (kind == "upko")
                bitmap = BitmapManager.KOUp;
            else if (kind == "downok")
                bitmap = BitmapManager.OKDown;
            else if (kind == "downko")
                bitmap = BitmapManager.KODown;

            var image = new Avalonia.Controls.Image()
            {
                VerticalAlignment = VerticalAlignment.Bottom,
                Source = bitmap
            };

            var imageRun = new InlineUIContainer()
            {
                Child = image
            };

            list.Add(imageRun);

            return list;
        }
        /// <summary>
        /// The output order is caption, a space only when the caption is non-empty, the value
        /// rounded to 2 decimals, the unit, then the diff inlines.
        /// </summary>
        public static List<Inline> GetMetricWithDiff(string caption, double value, double oldvalue, GalveNo.CodeModel.DiffEvolutionKind diffEvolutionKind, bool isBold = false, string unity = "")
        {
            var list = new List<Inline>();

            list.Add(new Run(caption));

            if (caption != "")
                list.Add(new Run(" "));

            if (isBold)
                list.Add(new Run(StringHelper.GetFormattedNumber(Math.Round(value, 2))) { FontWeight = FontWeight.Bold });
            else
                list.Add(new Run(StringHelper.GetFormattedNumber(Math.Round(value, 2))));

            // "d" is drawn gray, and other non-empty units get a plural suffix only when value >
            // 1. For example, unit "file" with value 2 gives " files ", and with value 1 gives "
            // file ".
            if (unity == "d")
                list.Add(new Run("d") { Foreground = Brushes.Gray });
            else if (unity == "%")
                list.Add(new Run("%"));
            else if(unity != "")
                list.Add(new Run(" " + unity + (value > 1 ? GalveNo.API.Localization.Localization.Plural("s") : "") + " "));

            // Passes nodiff = true, so an unchanged value still shows the localized "NoDiff" text.
            if (diffEvolutionKind != GalveNo.CodeModel.DiffEvolutionKind.NoEvolutionEvaluation)
            {
                list.AddRange(GetDiffInfo(value, oldvalue, diffEvolutionKind,14,true));

                // Repeats the day unit after the delta, but only when a delta number was actually
                // shown.
                if(unity=="d" && oldvalue != value) 
                    list.Add(new Run("d"));
            }

            return list;   
        }

        /// <summary>
        /// Equal values give "+0", and otherwise the sign is prefixed to the absolute difference.
        /// For example, (5, 3) gives "+2" and (3, 5) gives "-2".
        /// </summary>
        public static string GetDiffText(double value, double oldvalue)
        {
            if (value == oldvalue)
                return "+0";

            if (value > oldvalue)
                return "+" + StringHelper.GetFormattedNumber(value - oldvalue);
            else
                return "-" + StringHelper.GetFormattedNumber(oldvalue - value);
        }

        /// <summary>
        /// Equal values, and kinds not tested below, keep the gray colour and NODIFF image. Normal
        /// only switches the arrow and stays gray. For GoodNegativeChange a rise is pass-coloured
        /// and a fall is fail-coloured, and BadNegativeChange is the reverse.
        /// </summary>
        public static List<Inline> GetDiffInfo(double value,double oldvalue, GalveNo.CodeModel.DiffEvolutionKind diffEvolutionKind,int fontSize = 14,bool nodiff = false)
        {
            var list = new List<Inline>();

            var bitmap = BitmapManager.NODIFF;
            var color = new SolidColorBrush(Colors.Gray);

            if (diffEvolutionKind == GalveNo.CodeModel.DiffEvolutionKind.Normal && value > oldvalue)
                bitmap = BitmapManager.NormalUp;

            if (diffEvolutionKind == GalveNo.CodeModel.DiffEvolutionKind.Normal && value < oldvalue)
                bitmap = BitmapManager.NormalDown;

            if (diffEvolutionKind == GalveNo.CodeModel.DiffEvolutionKind.GoodNegativeChange && value > oldvalue)
            {
                // The cast requires ColorsManager's tag brushes to be SolidColorBrush instances,
                // or it throws InvalidCastException.
                color = (SolidColorBrush)ColorsManager.PassTag;
                bitmap = BitmapManager.OkUp;
            }

            if (diffEvolutionKind == GalveNo.CodeModel.DiffEvolutionKind.GoodNegativeChange && value < oldvalue)
            {
                color = (SolidColorBrush)ColorsManager.FailTag;
                bitmap = BitmapManager.KODown;
            }

            if (diffEvolutionKind == GalveNo.CodeModel.DiffEvolutionKind.BadNegativeChange && value > oldvalue)
            {
                color = (SolidColorBrush)ColorsManager.FailTag;
                bitmap = BitmapManager.KOUp;
            }

            if (diffEvolutionKind == GalveNo.CodeModel.DiffEvolutionKind.BadNegativeChange && value < oldvalue)
            {
                bitmap = BitmapManager.OKDown;
                color = (SolidColorBrush)ColorsManager.PassTag;
            }

            var image = new Avalonia.Controls.Image()
            {
                Width = 16,
                Height = 16,
                VerticalAlignment = VerticalAlignment.Center,
                Source = bitmap
            };

            var imageRun = new InlineUIContainer()
            {
                Child = image
            };

            list.Add(imageRun);

            // The delta is value minus oldvalue rounded to 2 decimals. For example, (7.456, 5)
            // gives 2.46 in the chosen colour, and a drop gives a negative number.
            if (value != oldvalue)
            {
                // A TextBlock inside an InlineUIContainer is used here rather than a Run, which
                // allows the hand cursor to be set on it.
                var textBlock = new TextBlock()
                {
                    Text = StringHelper.GetFormattedNumber(Math.Round((value - oldvalue), 2)),
                    FontSize = fontSize,
                    Cursor = new Cursor(StandardCursorType.Hand),
                    Foreground= color,
                    VerticalAlignment = VerticalAlignment.Center
                };

                var textBlockRun = new InlineUIContainer()
                {
                    Child = textBlock
                };

                list.Add(textBlockRun);
            }
            else if (nodiff)
                list.Add(new Run(" " + GalveNo.API.Localization.Localization.Loc("NoDiff")) { FontSize = fontSize, Foreground = Brushes.Gray, BaselineAlignment = BaselineAlignment.Center });

            return list;
        }

        /// <summary>
        /// Reads the direction only from a leading "+" or "-", as produced by GetDiffText. Normal
        /// is not handled here, so it always gets the gray NODIFF image. A null value throws at the
        /// first StartsWith.
        /// </summary>
        public static List<Inline> GetDiffInfo(string value, GalveNo.CodeModel.DiffEvolutionKind diffEvolutionKind, int fontSize = 14, bool nodiff = true)
        {
            var list = new List<Inline>();

            var bitmap = BitmapManager.NODIFF;
            var color = new SolidColorBrush(Colors.Gray);

            if (diffEvolutionKind == GalveNo.CodeModel.DiffEvolutionKind.GoodNegativeChange && value.StartsWith("+"))
            {
                color = (SolidColorBrush)ColorsManager.PassTag;
                bitmap = BitmapManager.OkUp;
            }

            if (diffEvolutionKind == GalveNo.CodeModel.DiffEvolutionKind.GoodNegativeChange && value.StartsWith("-"))
            {
                color = (SolidColorBrush)ColorsManager.FailTag;
                bitmap = BitmapManager.KODown;
            }

            if (diffEvolutionKind == GalveNo.CodeModel.DiffEvolutionKind.BadNegativeChange && value.StartsWith("+"))
            {
                color = (SolidColorBrush)ColorsManager.FailTag;
                bitmap = BitmapManager.KOUp;
            }

            if (diffEvolutionKind == GalveNo.CodeModel.DiffEvolutionKind.BadNegativeChange && value.StartsWith("-"))
            {
                bitmap = BitmapManager.OKDown;
                color = (SolidColorBrush)ColorsManager.PassTag;
            }

            var image = new Avalonia.Controls.Image()
            {
                Width = 16,
                Height = 16,
                VerticalAlignment = VerticalAlignment.Center,
                Source = bitmap
            };

            var imageRun = new InlineUIContainer()
            {
                Child = image
            };

            list.Add(imageRun);

            // Unlike the numeric overload, nodiff defaults to true here, and the signed string is
            // shown as written.
            if (value.StartsWith("+") || value.StartsWith("-"))
                list.Add(new Run(value) { FontSize = fontSize, Foreground=color, BaselineAlignment = BaselineAlignment.Center });
            else if(nodiff)
                list.Add(new Run(" " + GalveNo.API.Localization.Localization.Loc("NoDiff")) { FontSize = fontSize, Foreground = Brushes.Gray, BaselineAlignment = BaselineAlignment.Center });

            return list;
        }
    }
}
