/*
 * Shows one entry of an integer-keyed dictionary of doubles as text, using the key fixed when the
 * converter is built.
 */
using Avalonia.Data.Converters;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GalveNo.GUI.Components
{
    public class DictionaryValueConverter : IValueConverter
    {
        private readonly int _index;

        public DictionaryValueConverter(int index) => _index = index;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-dictionary values and missing keys show as empty text; a found 2.5 is formatted
            // with the current thread culture, not the culture argument.
            if (value is Dictionary<int, double> dict && dict.TryGetValue(_index, out var v))
                return v.ToString();
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
