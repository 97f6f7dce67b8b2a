/*
 * Empty server reply confirming a settings update; it carries no fields.
 */
using BoardKings.Game.Communication;

namespace BoardKings.GameSettings.Communications
{
    public class ServerResponseUpdateSettings : BaseServerResponse
    {
    }
}
