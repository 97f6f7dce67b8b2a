/*
 * Signal passing a BoardData and a list of BuildingUpgradeData to each listener on dispatch.
 */
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Player.Base;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
	public class UnJailPlayerToHomeSignal : Signal<BoardData, List<BuildingUpgradeData>> {}
}
