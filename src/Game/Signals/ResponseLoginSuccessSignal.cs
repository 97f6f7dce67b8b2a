/*
 * Strange signal carrying the ServerResponseLogin; it defines no behavior.
 */
using BoardKings.Game.Communication;
using strange.extensions.signal.impl;

namespace BoardKings.Game.Signals
{
    public class ResponseLoginSuccessSignal : Signal<ServerResponseLogin> { }
}
