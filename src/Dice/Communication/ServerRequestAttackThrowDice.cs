/*
 * Request for an attack dice throw, adding an optional forced dice result and an optional remote
 * tile type.
 */
using System.Collections.Generic;
using BoardKings.Mingleboard.Data;

namespace BoardKings.Dice.Communication
{
    public class ServerRequestAttackThrowDice : Game.Communication.BaseServerRequest
    {
        public List<byte> DebugDiceResult;
        public MingleTileType? DebugRemoteTileType { get; set; }
    }
}
