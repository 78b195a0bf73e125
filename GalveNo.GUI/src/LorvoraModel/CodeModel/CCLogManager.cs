/*
 * Builds a message prefixed with the current local date and time in year-month-day
 * hour:minute:second form, the same way for info, warning and error.
 */
using System;

namespace LorvoraModel.CodeModel;

public class CCLogManager
{
    public static void LogInfo(string message)
    {
        var logMessage = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} - {message}";
    }

    public static void LogWarn(string message) {
        var logMessage = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} - {message}";
    }

    public static void LogError(string message)
    {
        var logMessage = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} - {message}";
    }
}
