/*
 * Picks a row background from a multi-binding: a true boolean second value gives the query grid's
 * parent-row color, otherwise the debt's text selects the color.
 */
using Avalonia.Data.Converters;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GalveNo.GUI.Components
{
    public class DebtBackgroundConverter : IMultiValueConverter
    {
        public object? Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
        {
            bool parent = false;
            // A missing or non-boolean second value leaves parent false.
            if (values.Count >= 2 && values[1] is bool b)
                parent = b;

            if (parent)
                return GalveNo.Helpers.ColorsManager.QueryGridParentRowColor;

            // A null debt becomes an empty string, so DebtBackColor always receives text.
            string debt = values[0]?.ToString() ?? "";
            return GalveNo.Helpers.ColorsManager.DebtBackColor(debt);
        }

        public object[] ConvertBack(object? value, Type[] targetTypes, object? parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
