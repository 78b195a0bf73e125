using System;
using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Media.Imaging;
using Avalonia.Platform;

namespace GalveNo.GUI
{
    /// <summary>
    /// Turns an avares:// image address (or a file name under Assets) into its bitmap; App.axaml
    /// holds one under the key StringToBitmapConverter.
    /// </summary>
    public class StringToBitmapConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not string path || path.Length == 0)
                return null;
            if (!path.StartsWith("avares://"))
                path = "avares://XDepend.GUI/Assets/" + path;
            return new Bitmap(AssetLoader.Open(new Uri(path)));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
