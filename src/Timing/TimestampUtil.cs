using System;

namespace BoardKings.Timing
{
    /// <summary>
    /// Unix timestamps, in seconds or in ticks (100 ns) since 1970-01-01 UTC, as the server sends them.
    /// </summary>
    public static class TimestampUtil
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long GetCurrentTimestampInTicks()
        {
            return GetUnixTimestampInTicksFromUtcDateTime(DateTime.UtcNow);
        }

        public static double GetCurrentTimestampInSeconds()
        {
            return GetUnixTimestampInSecondsFromUtcDateTime(DateTime.UtcNow);
        }

        public static double GetSecondsFromTicks(long ticks)
        {
            return (double)ticks / TimeSpan.TicksPerSecond;
        }

        public static long GetTicksFromSeconds(this long seconds)
        {
            return seconds * TimeSpan.TicksPerSecond;
        }

        public static long GetUnixTimestampInTicksFromUtcDateTime(this DateTime utcDateTime)
        {
            return (utcDateTime - UnixEpoch).Ticks;
        }

        public static double GetUnixTimestampInSecondsFromUtcDateTime(this DateTime utcDateTime)
        {
            return (utcDateTime - UnixEpoch).TotalSeconds;
        }

        public static DateTime GetUtcDateTimeFromUnixTimestampInSeconds(double seconds)
        {
            return UnixEpoch.AddSeconds(seconds);
        }

        public static DateTime GetUtcDateTimeFromUnixTimestampInTicks(long ticks)
        {
            return UnixEpoch.AddTicks(ticks);
        }

        /// <summary>
        /// Time left from the current server time until the given unix timestamp in ticks; negative once it has passed.
        /// </summary>
        public static TimeSpan GetTimeSpanBetweenServerTimeAndParam(this IServerTimeTranslator timeTranslator, long unixTimestampInTicks)
        {
            return GetUtcDateTimeFromUnixTimestampInTicks(unixTimestampInTicks) - timeTranslator.CurrentUtcServerTime;
        }
    }
}
