/*
 * Signal that opens a bottom panel, described by a BottomPanelTriggerData payload.
 */
using BoardKings.GUI.BottomPanel.Data;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.BottomPanel.Signals
{
    public class BottomPanelViewOpenSignal : Signal<BottomPanelTriggerData>
    {
    }
}
