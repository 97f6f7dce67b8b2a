/*
 * Request body carrying the push notifications flag sent to the server.
 */
using BoardKings.Game.Communication;

namespace BoardKings.GameSettings.Communications
{
    public class ServerRequestUpdateSettings : BaseServerRequest
    {
        public bool IsPushEnabled { get; set; }
    }
}
