/*
 * Parameterless StrangeIoC signal type, used as a distinct injectable event.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.MainMenu.Signals
{
    public class ShowMainMenuSignal : Signal { }
}
