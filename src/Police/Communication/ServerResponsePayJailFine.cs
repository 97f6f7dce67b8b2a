/*
 * Replies for collecting and paying jail fines. The collect reply adds nothing to its base, while
 * the pay reply carries a quest list, a new board position and board data.
 */
using System.Collections.Generic;
using BoardKings.Board.Data;
using BoardKings.Building;
using BoardKings.Game.Communication;

namespace BoardKings.Police.Communication
{
    public class ServerResponseCollectJailFine : BaseServerPlayerResourceResponse
    {
    }
    
    public class ServeResponsePayJailFine : BaseServerPlayerResourceResponse
    {
        public List<BuildingUpgradeData> QuestList { get; set; }
        public byte NewPosition { get; set; }
        public BoardData PlayerBoardData;
    }
}
