/*
 * Bridges client and server clocks: exposes both Unix timestamps and current times, translates UTC
 * times either way, and takes the server timestamp through SetCurrentServerTimestamp.
 */
using System;

namespace BoardKings.Timing
{
    public interface IServerTimeTranslator
    {
        double ClientUnixTimestamp { get; }
        double ServerUnixTimestamp { get; }
        DateTime CurrentUtcServerTime { get; }
        DateTime CurrentUtcClientTime { get; }
        DateTime CurrentLocalClientTime { get; }

        DateTime UtcServerToClientTime(DateTime serverUtcTime);
        DateTime UtcClientToServerTime(DateTime clientUtcTime);
        void SetCurrentServerTimestamp(double currentServerTimestamp);
    }
}
