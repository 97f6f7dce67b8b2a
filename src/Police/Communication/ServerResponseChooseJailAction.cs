/*
 * Reply to a chosen jail action, holding an optional new board position, quest data and the
 * player's board data, the last as a public field.
 */
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Game.Communication;
using System.Collections.Generic;

namespace Police.Communication
{
    public class ServerResponseChooseJailAction : BaseServerPlayerResourceResponse
    {
        public byte? NewPosition { get; set; }
        public List<BuildingUpgradeData> QuestList { get; set; }
        public List<int> LocalQuestItemTiles { get; set; }
        public BoardData PlayerBoardData;
    }
}
