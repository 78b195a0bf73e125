using GalveNo.API.Analysis;
using GalveNo.API.Localization;

namespace GalveNo.GUI.Settings;

/// <summary>
/// The words for a LogRecurrence in the general settings' description of historic results.
/// </summary>
public static class LogRecurrenceHelper
{
    public static string EnumToString(LogRecurrence recurrence)
    {
        return recurrence == LogRecurrence.OverWrite ? Localization.Loc("Overwriting the previous one") : Localization.Loc("Never");
    }
}
