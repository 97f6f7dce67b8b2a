/*
 * Server reply to a box purchase: the granted avatar or unlocked dice, the purchased box, the
 * refreshed box list, a new position value and the machine id.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Player;

namespace BoardKings.Gatcha.Communication
{
    public class ServerResponseBuyGatcha : BaseServerPlayerResourceResponse
    {
        public byte? UnlockedDice { get; set; }

        public AvatarData Avatar { get; set; }

        public List<BaseGatchaData> VendingMachineBoxes { get; set; }

        public GatchaData PurchasedBox { get; set; }

        public byte? NewCopPosition { get; set; }
        
        public string VendingMachineId { get; set; }
    }
}
