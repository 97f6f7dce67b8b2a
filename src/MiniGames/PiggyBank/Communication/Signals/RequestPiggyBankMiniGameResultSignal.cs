/*
 * Signal carrying the float hit result from the player's tap.
 */
using strange.extensions.signal.impl;

namespace BoardKings.MiniGames.PiggyBank.Communication.Signals
{
    public class RequestPiggyBankMiniGameResultSignal : Signal<float>
    {
    }
}
