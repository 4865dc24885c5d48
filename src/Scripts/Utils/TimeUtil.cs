/*
 * Formats durations and time values for display, converts Unix milliseconds to UTC, and builds a
 * timestamp-based display-name suffix. Turns a contract length into seconds. Both formatters round
 * seconds up and clamp negatives to zero.
 */
using System;

public static class TimeUtil
{
    public static string UsageTimeToString(float seconds)
    {
        // Shows at most the two largest units. For example, 3661.2 s rounds up to 3662 s and gives
        // "1h 1m", 90000 gives "1d 1h", 60 gives "1m" and 61 gives "1m 1s".
        var time = TimeSpan.FromSeconds(Math.Max(0, Math.Ceiling(seconds)));
        if (time.TotalDays >= 1)
            return $"{(int) time.TotalDays}d {time.Hours}h";
        if (time.TotalHours >= 1)
            return $"{time.Hours}h {time.Minutes}m";
        if (time.TotalMinutes >= 1)
            return time.Seconds > 0 ? $"{time.Minutes}m {time.Seconds}s" : $"{time.Minutes}m";
        return $"{time.Seconds}s";
    }

    public static string TimeToString(float seconds)
    {
        var time = TimeSpan.FromSeconds(Math.Max(0, Math.Ceiling(seconds)));
        // Hours are not wrapped at 24, so 90000 seconds gives "25:00:00"; under an hour it gives
        // mm:ss.
        return time.TotalHours >= 1
            ? $"{(int) time.TotalHours}:{time.Minutes:00}:{time.Seconds:00}"
            : $"{time.Minutes:00}:{time.Seconds:00}";
    }

    public static DateTime UnixTimeToDateTime(long unixTimeMilliseconds)
    {
        return DateTimeOffset.FromUnixTimeMilliseconds(unixTimeMilliseconds).UtcDateTime;
    }

    public static string GenRandomDateForDisplayName()
    {
        // A UTC yyMMddHHmmss stamp followed by a two-digit number from 10 to 99, because the
        // integer Range excludes 100.
        return DateTime.UtcNow.ToString("yyMMddHHmmss") + UnityEngine.Random.Range(10, 100);
    }

    public static double TimeFromContractLength(ContractLength contractLength)
    {
        // Day is 1, Week is 7 and any other length counts as 30 days. A week gives 604800 seconds.
        int days = contractLength == ContractLength.Day ? 1 : contractLength == ContractLength.Week ? 7 : 30;
        return days * 24 * 60 * 60;
    }
}
