// Stand-in for small engine helpers (NDepend.Helpers, .IO, .Threading) the data provider calls:
// durations and numbers as text, directory creation with a reason, and the work queue.
using System;
using System.IO;
using System.Threading;
using NDepend.Path;

namespace NDepend.Helpers
{
    public static class DateHelper
    {
        /// <summary>A duration in its largest unit, rounded down: "45s", "12min", "4h", "3d".</summary>
        public static string GetRoughTimeSpanDescriptionShortUnit(TimeSpan timeSpan)
        {
            if (timeSpan.TotalDays >= 1) return (int)timeSpan.TotalDays + "d";
            if (timeSpan.TotalHours >= 1) return (int)timeSpan.TotalHours + "h";
            if (timeSpan.TotalMinutes >= 1) return (int)timeSpan.TotalMinutes + "min";
            return (int)timeSpan.TotalSeconds + "s";
        }
    }

    public static class IntegerHelper
    {
        /// <summary>12345678 gives "12 345 678".</summary>
        public static string IntToStringWith1000Spaces(int value) => value.ToString("#,0", new System.Globalization.NumberFormatInfo { NumberGroupSeparator = " " });
    }

    public static class ExtensionMethodsTimeSpanFormat
    {
        /// <summary>The non-zero units of a duration: "2d 3h 4min", "35s".</summary>
        public static string CustomToString(this TimeSpan timeSpan)
        {
            var parts = new System.Collections.Generic.List<string>();
            if (timeSpan.Days != 0) parts.Add(timeSpan.Days + "d");
            if (timeSpan.Hours != 0) parts.Add(timeSpan.Hours + "h");
            if (timeSpan.Minutes != 0) parts.Add(timeSpan.Minutes + "min");
            if (timeSpan.Seconds != 0 || parts.Count == 0) parts.Add(timeSpan.Seconds + "s");
            return string.Join(" ", parts);
        }
    }
}

namespace NDepend.Helpers.IO
{
    public static class FileHelper
    {
        /// <summary>Creates the directory if needed; on failure the reason says what it was for (<paramref name="purpose"/>).</summary>
        public static bool TryCreateDirectory(IAbsoluteDirectoryPath directory, string purpose, out string failureReason)
        {
            failureReason = null;
            try
            {
                Directory.CreateDirectory(directory.ToString());
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is NotSupportedException)
            {
                failureReason = "Cannot " + purpose + ": the directory {" + directory + "} cannot be created. " + e.Message;
                return false;
            }
        }
    }
}

namespace NDepend.Helpers.Threading
{
    public interface IThreadPool
    {
        void QueueUserWorkItem(WaitCallback callback, object state);
    }

    /// <summary>Runs the queued work on the .NET thread pool.</summary>
    public sealed class ThreadPoolImpl : IThreadPool
    {
        public void QueueUserWorkItem(WaitCallback callback, object state) => ThreadPool.QueueUserWorkItem(callback, state);
    }
}
