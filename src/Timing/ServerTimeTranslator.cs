/*
 * Converts between client and server UTC with one shared offset. SetCurrentServerTimestamp sets
 * the offset, and every server-time getter adds it to DateTime.UtcNow. Until the offset is first
 * set it is zero, so server time equals client time.
 */
using System;

namespace BoardKings.Timing
{
    /// <summary>
    /// Keeps the offset between the server clock and the client clock, taken at the last server timestamp.
    /// </summary>
    public class ServerTimeTranslator : IServerTimeTranslator
    {
        private TimeSpan _serverMinusClient = TimeSpan.Zero;

        public double ClientUnixTimestamp
        {
            get { return TimestampUtil.GetUnixTimestampInSecondsFromUtcDateTime(CurrentUtcClientTime); }
        }

        public double ServerUnixTimestamp
        {
            get { return TimestampUtil.GetUnixTimestampInSecondsFromUtcDateTime(CurrentUtcServerTime); }
        }

        public DateTime CurrentUtcServerTime
        {
            get { return UtcClientToServerTime(CurrentUtcClientTime); }
        }

        public DateTime CurrentUtcClientTime
        {
            get { return DateTime.UtcNow; }
        }

        public DateTime CurrentLocalClientTime
        {
            get { return DateTime.Now; }
        }

        public DateTime UtcServerToClientTime(DateTime serverUtcTime)
        {
            // Inverse of UtcClientToServerTime, so a round trip returns the input.
            return serverUtcTime - _serverMinusClient;
        }

        public DateTime UtcClientToServerTime(DateTime clientUtcTime)
        {
            return clientUtcTime + _serverMinusClient;
        }

        public void SetCurrentServerTimestamp(double currentServerTimestamp)
        {
            // The offset is fixed at the moment of this call. For example, a timestamp 1000 s
            // ahead of the client clock gives +1000 s, and every later server time is UtcNow plus
            // 1000 s.
            _serverMinusClient = TimestampUtil.GetUtcDateTimeFromUnixTimestampInSeconds(currentServerTimestamp) - DateTime.UtcNow;
        }
    }
}
