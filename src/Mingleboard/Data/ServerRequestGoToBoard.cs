/*
 * Request sent to the server to travel to another board. It carries the travel type, an optional
 * revenge index and friend identifiers.
 */
using BoardKings.Game.Communication;
using BoardKings.Mingleboard;

namespace BoardKings.Mingleboard.Data
{
    public class ServerRequestGoToBoard : BaseServerRequest
    {
        public TravelType TravelToType;
        public byte? RevengeIndex;
        public string FriendFBID;
        public string FriendPublicPlayerId;

        public override string ToString()
        {
            // A null RevengeIndex or identifier is joined in as empty text.
            return "AttackType: " + TravelToType + "RevengeIndex: " + RevengeIndex + "PlayerID:" + FriendPublicPlayerId + " FBID: " + FriendFBID ;
        }
    }
}
