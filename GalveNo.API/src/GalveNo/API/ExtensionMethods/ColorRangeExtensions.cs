namespace GalveNo.API.ExtensionMethods
{
    public static class ColorRangeExtensions
    {
        /// <summary>
        /// The colour of a rank on a range of colours, or the fallback when the rank is outside
        /// the range.
        /// </summary>
        public static string GetColorByRank(this string[] range, int rank, string fallback)
        {
            if (range == null || rank < 0 || rank >= range.Length)
                return fallback;
            return range[rank];
        }
    }
}
