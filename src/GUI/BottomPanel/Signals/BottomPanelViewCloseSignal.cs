/*
 * Signal that asks bottom panels of the given type to close, carrying an extra bool flag.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.BottomPanel.Signals
{
    public class BottomPanelViewCloseSignal : Signal<BottomPanelViewType, bool>
    {
    }
}
