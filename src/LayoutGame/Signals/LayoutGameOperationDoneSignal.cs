/*
 * A StrangeIoC signal that carries no arguments, so listeners receive only the notification.
 */
using strange.extensions.signal.impl;

namespace BoardKings.LayoutGame.Signals {
    public class LayoutGameOperationDoneSignal : Signal {

    }
}
