/*
 * Colors a cell from a percent in a multi-binding: a true boolean second value gives the
 * parent-row color, an int or double percent selects a color, and anything else stays transparent.
 */
using Avalonia.Data.Converters;
using Avalonia.Media;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GalveNo.GUI.Components
{
    public class PercentToColorConverter : IMultiValueConverter
    {
        public object? Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
        {
            bool parent = false;

            // A missing or non-boolean second value leaves parent false rather than failing.
            if (values.Count >= 2 && values[1] is bool b)
                parent = b;

            if (parent)
                return GalveNo.Helpers.ColorsManager.QueryGridParentRowColor;

            var val = values[0];

            if (val is int i)
                return GalveNo.Helpers.ColorsManager.GetPercentColor(i);

            // The cast truncates toward zero, so 87.9 is treated as 87.
            if (val is double dbl)
                return GalveNo.Helpers.ColorsManager.GetPercentColor((int)dbl);

            // Null, strings and other numeric types such as decimal fall through to here.
            return Brushes.Transparent;
        }

        public object[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
