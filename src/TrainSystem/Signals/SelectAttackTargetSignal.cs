using System.Collections.Generic;
using BoardKings.GUI.TrainPanel.PlayerList;
using BoardKings.Player;
using strange.extensions.signal.impl;

namespace BoardKings.TrainSystem.Signals
{
    //Signal for when a player selects a mingle target
    public class SelectAttackTargetSignal : Signal<TravelToRemoteBoardData>
    {
    }
}

/// <summary>
/// Carries either a random target or the revenge list chosen for travel to a remote board.
/// </summary>
public class TravelToRemoteBoardData
{
    public BasePlayer RandomTarget;
    public List<RevengeListMinglePlayerEntry> RevengeList;
}
