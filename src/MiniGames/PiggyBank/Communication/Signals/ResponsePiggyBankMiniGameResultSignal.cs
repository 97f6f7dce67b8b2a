/*
 * Signal pairing the piggy bank request with its server response; the mediator listens to it to
 * start the hammer swing.
 */
using BoardKings.MiniGames.PiggyBank.Communication.ServerObjects;
using strange.extensions.signal.impl;

namespace BoardKings.MiniGames.PiggyBank.Communication.Signals
{
    public class ResponsePiggyBankMiniGameResultSignal : Signal<ServerRequestPiggyBankMiniGame, ServerResponsePiggyBankMiniGame>
    {
    }
}
