using System;
using System.Collections.Generic;

public static class StringUtils
{
    public class LocTimeNames
    {
        public readonly string days;
        public readonly string hours;
        public readonly string minutes;
        public readonly string seconds;

        public LocTimeNames(string days, string hours, string minutes, string seconds)
        {
            this.days = days;
            this.hours = hours;
            this.minutes = minutes;
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// The duration in at most maxParts of its largest units, each with its suffix, e.g. "1d 3h". A zero part after the first
    /// ends the text ("3h") unless keepZeroParts, so a countdown keeps its width ("1h 0m").
    /// </summary>
    public static string TimeToFormatString(long seconds, LocTimeNames names, bool withSpaces, int maxParts, bool keepZeroParts)
    {
        var units = new[] { 86400L, 3600L, 60L, 1L };
        var suffixes = new[] { names.days, names.hours, names.minutes, names.seconds };
        var parts = new List<string>();
        seconds = Math.Max(0, seconds);
        for (int i = 0; i < units.Length && parts.Count < maxParts; i++)
        {
            long n = seconds / units[i];
            seconds %= units[i];
            if (n > 0 || (parts.Count > 0 && keepZeroParts))
            {
                parts.Add(n + suffixes[i]);
            }
            else if (parts.Count > 0)
            {
                break;
            }
        }

        return parts.Count > 0 ? string.Join(withSpaces ? " " : "", parts) : "0" + names.seconds;
    }
}
