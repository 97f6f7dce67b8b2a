/*
 * A strange signal with no payload; listeners receive no arguments.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Police.Signals
{
    public class JailFineCollectedSignal : Signal
    {
    }
}
