/*
 * Request for the current vending machine state; it adds no fields.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Gatcha.Communication
{
    public class ServerRequestGatchaState : BaseServerRequest
    {
    }
}
