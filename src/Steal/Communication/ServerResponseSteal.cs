/*
 * Steal reply: victims, gained resources, optional skin and king indexes, the new king and the
 * rolls left to unlock. KingPlayerIndex is compared with the selected position in VictimsPlayers.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Player;

namespace BoardKings.Steal.Communication
{
    public class ServerResponseSteal : BaseServerResponse
    {
        public ServerResponseSteal()
        {
        }

        public MinglePlayer[] VictimsPlayers { get; set; }
        public BKResource GainedResources { get; set; }

        public byte? SelectedSkinIndex { get; set; }
        public byte? KingPlayerIndex { get; set; }
        public MinglePlayer CarrotKingPlayer { get; set; }
        public int RollsToUnlockKing { get; set; }
    }
}
