/*
 * StrangeIoC signal passing a string, an int and an Action.
 */
using System;
using strange.extensions.signal.impl;

namespace BoardKings.Board.Signals {
    public class PlayPreExpandAnimationSignal : Signal<string, int, Action> { }
}
