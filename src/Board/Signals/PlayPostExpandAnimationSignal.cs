/*
 * StrangeIoC signal passing a single Action callback to its listeners.
 */
using System;
using strange.extensions.signal.impl;

namespace BoardKings.Board.Signals {
    public class PlayPostExpandAnimationSignal : Signal<Action> { }
}
