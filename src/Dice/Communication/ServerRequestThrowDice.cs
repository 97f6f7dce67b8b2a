/*
 * Request for a regular dice throw, carrying the multiplier id and an optional forced dice result
 * list.
 */
using System.Collections.Generic;
using BoardKings.Game.Communication;

namespace BoardKings.Dice.Communication
{
    public class ServerRequestThrowDice : BaseServerResourceRequest
    {
        public List<byte> DebugDiceResult { get; set; }

        public int MultiplierId { get; set; }
    }
}
