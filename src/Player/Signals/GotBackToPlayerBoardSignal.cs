/*
 * Signal passing a BoardData together with a list of BuildingUpgradeData to listeners.
 */
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using strange.extensions.signal.impl;

namespace BoardKings.Player.Signals
{
	public class GotBackToPlayerBoardSignal : Signal<BoardData,List<BuildingUpgradeData>> {}
}
