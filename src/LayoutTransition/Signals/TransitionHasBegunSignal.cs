/*
 * A StrangeIoC signal with no payload, so subscribers learn only that it fired.
 */
using strange.extensions.signal.impl;

namespace BoardKings.LayoutTransition.Signals
{
    public class TransitionHasBegunSignal : Signal
    {

    }
}
