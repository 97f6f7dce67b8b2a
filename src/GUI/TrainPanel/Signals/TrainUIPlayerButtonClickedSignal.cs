/*
 * Signal carrying a TrainPlayerClickData, dispatched by list rows and player buttons when they are
 * clicked.
 */
using BoardKings.GUI.TrainPanel.PlayerList;
using BoardKings.Mingleboard.Data;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.TrainPanel.Signals
{
    public class TrainUIPlayerButtonClickedSignal : Signal<TrainPlayerClickData>
    {
    }
}
