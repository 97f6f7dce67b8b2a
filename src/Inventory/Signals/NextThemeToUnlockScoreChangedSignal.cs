/*
 * StrangeIoC signal whose nullable Int32 payload allows dispatching null.
 */
using System;
using strange.extensions.signal.impl;

namespace BoardKings.Inventory.Signals
{
    public class NextThemeToUnlockScoreChangedSignal : Signal<Int32?>
    {
        
    }
}
