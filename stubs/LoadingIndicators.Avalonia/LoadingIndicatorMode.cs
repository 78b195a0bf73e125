// Stand-in for the LoadingIndicatorMode enum of the LoadingIndicators.Avalonia package (not
// served): the look of the spinner (only the two looks the code uses).
namespace LoadingIndicators.Avalonia
{
    public enum LoadingIndicatorMode
    {
        /// <summary>Two arcs turning around the centre.</summary>
        Arcs,
        /// <summary>An arc turning on a faint ring.</summary>
        ArcsRing
    }
}
