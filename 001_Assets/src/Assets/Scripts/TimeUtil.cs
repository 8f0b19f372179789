/*
 * Converts between DateTime and a count of milliseconds since the Unix epoch.
 */
using System;
using System.Globalization;

public static class TimeUtil {
    static readonly DateTime EpochTime = new DateTime(1970, 1 , 1, 0, 0, 0, DateTimeKind.Utc);

    public static DateTime ConvertEpoch(long epochTime) {
        // Result is UTC; for example, 1000 gives one second after the epoch.
        return EpochTime.AddMilliseconds(epochTime);
    }

    public static string ConvertToEpoch(DateTime time) {
        // The subtraction ignores DateTimeKind, so a local time gives a count based on local
        // rather than UTC time. The invariant-culture string may include a fractional part.
        return (time - new DateTime(1970, 1, 1)).TotalMilliseconds.ToString(CultureInfo.InvariantCulture);
    }
}
