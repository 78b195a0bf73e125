using GalveNo.API.Localization;
using NDepend.Project;

namespace GalveNo.GUI.Settings;

/// <summary>
/// The words for a LogRecurrence in the general settings' description of historic results.
/// </summary>
public static class LogRecurrenceHelper
{
    public static string EnumToString(LogRecurrence recurrence)
    {
        return recurrence switch
        {
            LogRecurrence.Always => Localization.Loc("Always"),
            LogRecurrence.Never => Localization.Loc("Never"),
            LogRecurrence.AtMostOnceADay => Localization.Loc("At most once a day"),
            LogRecurrence.AtMostOnceADayMondayToFriday => Localization.Loc("At most once a day, Monday to Friday"),
            LogRecurrence.AtMostOnceEveryTwoDays => Localization.Loc("At most once every two days"),
            LogRecurrence.AtMostOnceAWeek => Localization.Loc("At most once a week"),
            LogRecurrence.AtMostOnceEveryTwoWeeks => Localization.Loc("At most once every two weeks"),
            _ => Localization.Loc("At most once a month"),
        };
    }
}
