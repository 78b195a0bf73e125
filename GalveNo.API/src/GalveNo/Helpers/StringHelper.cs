/*
 * Extension methods that truncate strings for display and format numbers independently of culture,
 * with spaces between thousands.
 */
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;

namespace GalveNo.Helpers;
public static class StringHelper
{
    /// <summary>
    /// Keeps the first maxLength characters and appends "...", so "abcdef" with maxLength 3 gives
    /// "abc..."; null or empty input is returned as is.
    /// </summary>
    public static string ReduceString(this string input, int maxLength = 25)
    {
        if (string.IsNullOrEmpty(input))
            return input;

        return input.Length > maxLength
            ? input.Substring(0, maxLength) + "..."
            : input;
    }

    /// <summary>
    /// Invariant culture groups thousands with commas and keeps at most two decimals, then the
    /// commas become spaces: 1234567.891 gives "1 234 567.89".
    /// </summary>
    public static string GetFormattedNumber(this double number)
    {
        return number.ToString("#,0.##", System.Globalization.CultureInfo.InvariantCulture).Replace(",", " ");
    }

    public static string GetFormattedNumber(this int number)
    {
        return number.ToString("#,0.##", System.Globalization.CultureInfo.InvariantCulture).Replace(",", " ");
    }

    public static string GetFormattedNumber(this uint number)
    {
        return number.ToString("#,0.##", System.Globalization.CultureInfo.InvariantCulture).Replace(",", " ");
    }

    public static string GetFormattedNumber(this ushort number)
    {
        return number.ToString("#,0.##", System.Globalization.CultureInfo.InvariantCulture).Replace(",", " ");
    }
}
