/*
 * Strange signal whose listeners receive one ServerResponseDiceThrow argument.
 */
using BoardKings.Dice.Communication;
using strange.extensions.signal.impl;


namespace BoardKings.Cards.Signals
{
    public class StartCardFlowSignal : Signal<ServerResponseDiceThrow>
    { }
}
