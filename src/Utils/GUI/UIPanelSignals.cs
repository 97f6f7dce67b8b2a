/*
 * Signals carrying which panel type was opened or closed.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Utils.GUI
{
    public class UIPanelOpenedSignal : Signal<UIPanelType> {}

    public class UIPanelClosedSignal : Signal<UIPanelType> {}
}
