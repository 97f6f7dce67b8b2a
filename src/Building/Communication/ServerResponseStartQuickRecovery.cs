/*
 * Server reply to starting quick recovery, carrying an optional start timestamp.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Building.Communication
{
    public class ServerResponseStartQuickRecovery : BaseServerResponse
    {
        public long? QuickRecoveryStartedTimeStamp { get; set; }
    }
}
